/*
 * Drives a stair vehicle to an airplane door, where it waits while crew and passengers leave or
 * board, and then back to its start slot. Update runs StairEventController, which does each step's
 * one-time entry work once the needed animation is active and resets stairEvent. It then runs
 * StairStateController, which polls for the end of each step. When airplane.passengersOut is true,
 * passengers leave first and then pilots and stewards. Otherwise, on an empty plane, the crew
 * boards first and passengers follow after twice waitTime.
 */
using System;
using UnityEngine;

public class StairVehicle : VehicleController
{
    [NonSerialized]
    public static int currentVehiclesCount = 0;
    [NonSerialized]
    public Transform passengersEntryPlace;
    /// <summary>
    /// Seconds; the boarding path waits twice this, 8 s by default, between crew and passengers.
    /// </summary>
    public int waitTime = 4;
    public CoinPuff coinPuff;
    public ParticleSystem characterPuff;
    public StairState stairState;   //for FSM
    public StairState stairEvent;

    /// <summary>
    /// Timer for that boarding delay, reset on entry to the crew step and in PrepareForNextWork.
    /// </summary>
    float waitDeltaTime;

    public enum StairState
    {
        None,
        GoToAirplane,
        SpawnPassengers,
        SpawnPilotsAndStewards,
        WaitForPassengersTime,
        ReturnToStart
    }

    public override bool primaryActionCanBeExecuted
    {
        get
        {
            // True when no airplane is assigned (Unity object-to-bool conversion).
            return !airplane;
        }
    }
    public override bool primaryActionAvailable
    {
        get
        {
            // Needs a selected plane that either still has people to unload or whose seat count
            // fits in the terminal's free incoming capacity.
            return primaryActionCanBeExecuted && Airplane.ActiveAirplane && (!Airplane.ActiveAirplane.airplaneController.isPersonsOut || Airplane.ActiveAirplane.seatsCount <= AirportManager.instance.terminal.CurrentIncomingCapacity);
        }
    }
    private void Awake()
    {
        if (!gameObject.activeSelf)
            return;
        // On level 6 only unloading counts. Elsewhere && binds tighter than ||, so a plane
        // qualifies if nobody is out yet and no unload runs, or if boarding is neither done nor
        // running and its seats fit: 40 seats against capacity 30 fails the boarding branch.
        if (GameManager.instance.IsLevel(6))
            HandlingCondition = plane => !plane.airplaneController.isPersonsOut && !plane.airplaneController.isPersonsOutInProgress;
        else
            HandlingCondition = plane => !plane.airplaneController.isPersonsOut && !plane.airplaneController.isPersonsOutInProgress
                                    || !plane.airplaneController.isPersonsIn && !plane.airplaneController.isPersonsInInProgress
                                    && plane.seatsCount <= AirportManager.instance.terminal.CurrentIncomingCapacity;
        vehicleType = VehiclesManager.VehicleType.Stairs;
        OnAwake();

        maxLevel = DataManager.instance.LevelData.UpgradesData.stairUpgrades.Length;
        passengersEntryPlace = transform.Find("PassengersEntry");
        // The slot index is the number of stair vehicles already in the manager's list.
        startLocation = VehiclesManager.instance.stairStartLocations[VehiclesManager.instance.stairsVehiclesList.Count];
    }
    private void Update()   //main loop
    {
        OnUpdate();
        StairEventController();
        StairStateController();
    }
    private void OnEnable()
    {
        MakePuff();
    }
    public override int GetNextUpgradePrice()
    {
        if (!MaxLevel())
            return DataManager.instance.LevelData.UpgradesData.stairUpgrades[level].price;
        return -1;
    }
    public override void StartHandle(Airplane a, bool deselectAirplanes)  //preparation methods
    {
        a.A_Stairs(this, deselectAirplanes);
    }
    public override void GetPlanesWaitingForHandling(Predicate<Airplane> cond = null)
    {
        // cond is ignored in favour of HandlingCondition.
        base.GetPlanesWaitingForHandling(HandlingCondition);
    }        //preparation methods

    public override bool CanUpgrade()
    {
        if (!MaxLevel() && GameManager.instance.EnoughMoney(DataManager.instance.LevelData.UpgradesData.stairUpgrades[level].price))
            return true;
        return false;
    }
    public override void PurchaseVehicle()  //spawn
    {
        if (VehiclesManager.instance.CanBuyVehicle(VehiclesManager.VehicleType.Stairs))
        {
            VehiclesManager.instance.BuyVehicle(this);  //spawn
            currentVehiclesCount++;
            base.PurchaseVehicle();
        }
    }
    public void MakePuffCoin()
    {
        coinPuff.MakePuff();
    }
    public void MakePuffCharacter()
    {
        characterPuff.Emit(1);
    }
    /// <summary>
    /// Buy price before purchase; afterwards the next upgrade price, or -1 past the last entry.
    /// </summary>
    public override int GetPrice()
    {
        int price = 0;
        if (spawned)
        {
            if (DataManager.instance.LevelData.UpgradesData.stairUpgrades.Length > level)
                price = DataManager.instance.LevelData.UpgradesData.stairUpgrades[level].price;
            else
                price = -1;
        }
        else
            price = DataManager.instance.LevelData.VariablesData.stairVehicleBuyPrice;
        return price;
    }
    #region StairVehicleStateMachine
    void StairStateController()
    {
        switch (stairState)
        {
            case StairState.None:
                {

                }
                break;
            case StairState.GoToAirplane:
                {
                    // On arrival there are three paths. An unload goes to SpawnPassengers. A plane
                    // that already has passengers is not boarded and the vehicle drives back,
                    // which still marks isPersonsIn. An empty plane starts boarding with the crew.
                    if (walkAnim && ReachTarget())      //approaching the plane
                    {
                        ForceStop();
                        pathFollower.isCollidable = false;
                        WalkAnimation(false);
                        if (airplane.passengersOut)
                            ChangeStateAndEvent(StairState.SpawnPassengers);
                        else if (airplane.currentPassengers > 0)
                        {
                            WalkAnimation(true);
                            ChangeStateAndEvent(StairState.ReturnToStart);
                        }
                        else
                            ChangeStateAndEvent(StairState.SpawnPilotsAndStewards);
                    }
                }
                break;
            case StairState.SpawnPassengers:
                {
                    // When unloading, this step hands over to the crew once CheckPassengers
                    // passes; when boarding, it ends the visit once both passenger and crew checks
                    // pass.
                    if (airplane.passengersOut)
                    {
                        if (airplane.CheckPassengers())
                        {
                            ChangeStateAndEvent(StairState.SpawnPilotsAndStewards);
                        }
                    }
                    else
                    {
                        if (airplane.CheckPassengers() && airplane.CheckPilotsAndStewards())
                        {
                            WalkAnimation(true);
                            ChangeStateAndEvent(StairState.ReturnToStart);
                        }
                    }
                }
                break;
            case StairState.SpawnPilotsAndStewards:
                {
                    // When unloading, the vehicle leaves once no crew remains on board.
                    if (airplane.passengersOut)
                    {
                        if (airplane.NoPilotsAndStewards())
                        {
                            WalkAnimation(true);
                            ChangeStateAndEvent(StairState.ReturnToStart);
                        }
                    }
                    else
                    {
                        // Add delay to avoid collision with passengers
                        if ((waitDeltaTime += Time.deltaTime) >= waitTime * 2)
                        {
                            waitDeltaTime = 0;
                            ChangeStateAndEvent(StairState.SpawnPassengers);
                        }
                    }
                }
                break;
            case StairState.ReturnToStart:
                {
                    if (walkAnim && ReachTarget())  //returned
                    {
                        ForceStop();
                        WalkAnimation(false);
                        onStartLocation = true;
                        ChangeStateAndEvent(StairState.None);
                    }
                }
                break;
        }
    }
    void StairEventController()
    {

        switch (stairEvent)
        {
            case StairState.None:
                {

                }
                break;
            case StairState.GoToAirplane:
                {
                    // The path is set only once the walk animation requested by StartWork is
                    // active.
                    if (walkAnim)
                    {
                        pathFollower.isCollidable = true;
                        onStartLocation = false;
                        SetDestination(airplane.door.transform, airplane.door.midPoint, true);
                        stairEvent = StairState.None;
                    }
                }
                break;
            case StairState.SpawnPassengers:
                {
                    // Coroutines start only once the idle animation shows, after
                    // WalkAnimation(false) on arrival.
                    if (idleAnim)
                    {
                        StartCoroutine(airplane.SpawnPassengers(this));
                        stairEvent = StairState.None;
                    }
                }
                break;
            case StairState.SpawnPilotsAndStewards:
                {
                    if (idleAnim)
                    {
                        // Reset here so the boarding delay counts from the crew coroutine's start;
                        // the second argument is true only when unloading a plane with seats.
                        waitDeltaTime = 0;
                        StartCoroutine(airplane.SpawnPilotsAndStewards(this, airplane.passengersOut && airplane.seatsCount > 0));
                        stairEvent = StairState.None;
                    }
                }
                break;
            case StairState.ReturnToStart:
                {
                    if (walkAnim)
                    {
                        // passengersOut must be read before PrepareForNextWork clears it, or an
                        // unload would be recorded as boarding.
                        if (airplane.passengersOut)
                            airplane.airplaneController.isPersonsOut = true;
                        else
                            airplane.airplaneController.isPersonsIn = true;
                        pathFollower.isCollidable = true;
                        SetDestination(startLocation.transform);
                        PrepareForNextWork();
                        stairEvent = StairState.None;
                    }
                }
                break;
        }
    }
    void ChangeStateAndEvent(StairState state)
    {
        this.stairState = state;
        this.stairEvent = state;
    }
    protected override void PrepareForNextWork()
    {
        // Clears passengersOut and the delay timer before the base release, so a later unload
        // needs passengersOut set again.
        if (airplane.passengersOut)
            airplane.passengersOut = false;
        waitDeltaTime = 0f;
        base.PrepareForNextWork();
    }
    #endregion
    #region InheritedHelperMethods
    protected override void StartWork()
    {
        WalkAnimation(true);
        ChangeStateAndEvent(StairState.GoToAirplane);

    }
    protected override void InitLevel(int level, bool isUpgrade = false)
    {
        // level is 1-based and isUpgrade charges the entry's price; only speed and looks change,
        // since stairs have no capacity or work speed.
        ld_VehicleUpgrade stairUpgrade = DataManager.instance.LevelData.UpgradesData.stairUpgrades[level - 1];
        if (isUpgrade)
        {
            GameManager.instance.Money -= stairUpgrade.price;
        }
        speedLimit = stairUpgrade.movementSpeed;
        pathFollower.SetNewSpeed(speedLimit);
        if (DataManager.instance.LevelData.GlobalData.stairUpgradesMaterials[level - 1].material != null)
            meshRenderer.material = DataManager.instance.LevelData.GlobalData.stairUpgradesMaterials[level - 1].material;
        activeRender = DataManager.instance.LevelData.GlobalData.stairUpgradesMaterials[level - 1].render;
    }
    #endregion
}
