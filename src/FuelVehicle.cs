/*
 * Drives a fuel truck that carries a limited number of fuel units to airplanes and goes to a
 * refill point to restock. Each frame, Update first runs FuelEventController. It does the one-time
 * entry work of the current step (sound, path, staff) and resets fuelEvent. Then
 * FuelStateController polls for the end condition of the step and moves on.
 * ChangeFuelStateAndEvent sets both fields together, so a new step's entry work runs on the next
 * frame. Fuel is sold one unit per fuelInterval while the filling animation plays, and the
 * Refueling step ends only when an outside caller switches to ReturnFromRefuel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FuelVehicle : VehicleController
{
    [NonSerialized]
    public static int currentVehiclesCount = 0;
    public AudioClip startSound, stopSound;
    public GameObject staffs;
    public CoinPuff coinPoof;
    public float fuelInterval = 1f;
    /// <summary>
    /// Units still on board; each transferred unit decrements it, while Awake and RefuelUnits set
    /// it back to fuelMaxCapacity.
    /// </summary>
    public int fuelCurrentCapacity = 5;
    public int fuelMaxCapacity = 5;
    /// <summary>
    /// Starts true because Awake places the vehicle at the refuel point, so it counts as busy;
    /// within this class it is cleared only at the end of the ReturnFromRefuel step.
    /// </summary>
    bool isRefueling = true;
    /// <summary>
    /// fuelState is polled by FuelStateController. fuelEvent names a pending entry action for
    /// FuelEventController and goes back to None once that action ran, except FillFuel, which stays
    /// set so fuel keeps flowing every frame.
    /// </summary>
    public FuelState fuelState;   //for FSM
    public FuelState fuelEvent;

    /// <summary>
    /// Seconds accumulated toward the next unit transfer; reset after each transfer and when
    /// filling ends.
    /// </summary>
    float nextFuelDelta;
    /// <summary>
    /// Set only once the return path is assigned, so the ReturnToStart step does not count the
    /// vehicle as arrived while it still sits at the airplane waiting for the idle animation.
    /// </summary>
    bool destinationSet;
    Animator staffsAnimator;

    public enum FuelState
    {
        None,
        GoToAirplane,
        StopSound,
        FillFuel,
        StartSound,
        SendToRefuel,
        Refueling,
        ReturnFromRefuel,
        ReturnToStart
    }

    public bool IsRefueling
    {
        get { return isRefueling; }
        set { isRefueling = value; }
    }
    /// <summary>
    /// Shown as current/max units, e.g. "3/5".
    /// </summary>
    public override string specialActionString
    {
        get
        {
            return fuelCurrentCapacity.ToString() + "/" + fuelMaxCapacity.ToString();
        }
    }

    private void Awake()
    {
        if (!gameObject.activeSelf)
            return;
        // A plane qualifies only if its missing fuel fits in what is on board, so one visit can
        // fill it: tank 10 with 7 inside needs 3, which a vehicle holding 5 can serve but one
        // holding 2 cannot.
        HandlingCondition = plane => !plane.airplaneController.isFueledUp && 
            !plane.airplaneController.isFueledUpInProgress && plane.fuelTank - plane.currentFuel <= fuelCurrentCapacity;
        vehicleType = VehiclesManager.VehicleType.Fuel;
        OnAwake();

        maxLevel = DataManager.instance.LevelData.UpgradesData.fuelUpgrades.Length;
        // The start slot index is the number of fuel vehicles already in the manager's list; with
        // two listed this picks fuelStartLocations[2].
        startLocation = VehiclesManager.instance.fuelStartLocations[VehiclesManager.instance.fuelVehiclesList.Count];
        midPoint = AirportManager.instance.fuelMidPoint;
        staffsAnimator = staffs.GetComponent<Animator>();
        // Starts with a full load.
        fuelCurrentCapacity = fuelMaxCapacity;
        // Spawns at the refuel entry point, matching isRefueling starting true.
        GeneralMethods.SetTransform(gameObject, VehiclesManager.instance.fuelRefuelPointIn);
    }
    /// <summary>
    /// Events run before states, so a transition made by the state controller gets its entry work
    /// one frame later.
    /// </summary>
    private void Update()  //main loop
    {
        OnUpdate();
        FuelEventController();
        FuelStateController();
    }
    private void OnEnable()
    {
        PlaySound(moveSound, true);
    }
    public override bool IsWorking()
    {
        if (airplane != null || IsRefueling)
            return true;
        return false;
    }
    /// <summary>
    /// level counts from 1 (InitLevel reads level - 1), so fuelUpgrades[level] is the next level's
    /// entry: at level 1 this returns the level 2 price; -1 at max level.
    /// </summary>
    public override int GetNextUpgradePrice()
    {
        if (!MaxLevel())
            return DataManager.instance.LevelData.UpgradesData.fuelUpgrades[level].price;
        return -1;
    }
    public override void StartHandle(Airplane a, bool deselectAirplanes = false)
    {
        a.A_Fuel(this, deselectAirplanes);
    }
    public override bool primaryActionCanBeExecuted
    {
        get
        {
            // True when no airplane is assigned (Unity object-to-bool conversion) and the vehicle
            // is not away restocking.
            return airplane == false && !IsRefueling;
        }
    }
    public override bool specialActionCanBeExecuted
    {
        get
        {
            // Restocking is offered only when idle and the load is not already full.
            return !IsRefueling && airplane == false && !isFuelCapMaxed;
        }
    }
    public override bool primaryActionAvailable
    {
        get
        {
            // Also needs a selected airplane whose missing fuel fits in the current load, the same
            // fit test as HandlingCondition.
            return primaryActionCanBeExecuted && Airplane.ActiveAirplane && Airplane.ActiveAirplane.fuelTank - Airplane.ActiveAirplane.currentFuel <= fuelCurrentCapacity;
        }
    }
    public bool isFuelCapMaxed
    {
        get
        {
            return fuelCurrentCapacity == fuelMaxCapacity;
        }
    }
    public override void SpecialAction()
    {
        SendToRefuel();
    }
    public override string GetAction()
    {
        if (airplane == null && !IsRefueling)
        {
            return Translator.Instance.GetPhrase("idle");
        }
        return Translator.Instance.GetPhrase("working");
    }
    public override void GetPlanesWaitingForHandling(Predicate<Airplane> cond)
    {
        // The cond argument is ignored; this vehicle's own HandlingCondition is always passed on.
        base.GetPlanesWaitingForHandling(HandlingCondition);
    }
    public override bool CanUpgrade()
    {
        if (!MaxLevel() && GameManager.instance.EnoughMoney(DataManager.instance.LevelData.UpgradesData.fuelUpgrades[level].price))
            return true;
        return false;
    }
    public override void PurchaseVehicle()  //spawn
    {
        if (VehiclesManager.instance.CanBuyVehicle(VehiclesManager.VehicleType.Fuel))
        {
            VehiclesManager.instance.BuyVehicle(this);  //spawn
            currentVehiclesCount++;
            base.PurchaseVehicle();
        }
    }
    /// <summary>
    /// Before purchase returns the buy price; after, the next upgrade price, or -1 once level
    /// reaches the number of upgrade entries.
    /// </summary>
    public override int GetPrice()
    {
        int price = 0;
        if (spawned)
        {
            if (DataManager.instance.LevelData.UpgradesData.fuelUpgrades.Length > level)
                price = DataManager.instance.LevelData.UpgradesData.fuelUpgrades[level].price;
            else
                price = -1;
        }
        else
            price = DataManager.instance.LevelData.VariablesData.fuelVehicleBuyPrice;
        return price;
    }
    #region FuelVehicleStateMachine
    void FuelStateController()
    {
        switch (fuelState)
        {
            case FuelState.None:
                {
                }
                break;
            case FuelState.GoToAirplane:
                {
                    // The onStartLocation guard stops the arrival check from firing while the
                    // vehicle still waits at its start for the start sound, before the event
                    // controller sets the path and clears the flag.
                    if (!onStartLocation && ReachTarget())  //on the refill position
                    {
                        ForceStop();
                        PlaySound(idleSound, true);
                        animator.SetTrigger("RefuelAirplane");
                        // Rebind resets the staff animator so its animation starts from the
                        // default state on each visit.
                        staffsAnimator.Rebind();
                        staffs.SetActive(true);
                        ChangeFuelStateAndEvent(FuelState.FillFuel);
                    }
                }
                break;
            case FuelState.StopSound:
                {
                    // Waits for the current sound to end before starting the fuel animation and
                    // filling.
                    if (EndOfSound())
                    {
                        animator.SetBool("Fuel", true);
                        ChangeFuelStateAndEvent(FuelState.FillFuel);
                    }
                }
                break;
            case FuelState.FillFuel:
                {
                    // Normal end of filling; the fuel event handles the other end, an empty load.
                    if (airplane.FullFuel())
                    {
                        ReturnFromRefuelAirplane();
                        ChangeFuelStateAndEvent(FuelState.ReturnToStart);
                    }
                }
                break;
            case FuelState.StartSound:
                {
                    if (idleAnim)
                    {
                        PlaySound(startSound, false);
                        ChangeFuelStateAndEvent(FuelState.ReturnToStart);
                    }
                }
                break;
            case FuelState.ReturnToStart:
                {
                    if (destinationSet && ReachTarget())  //on the start position
                    {
                        ForceStop();
                        destinationSet = false;
                        PlaySound(stopSound, false);
                        onStartLocation = true;
                        // With fuel left the vehicle is released for the next job; with an empty
                        // load only airplane is cleared, which lets SendToRefuel and the special
                        // action run.
                        if (!EmptyTank())
                        {
                            PrepareForNextWork();  //set vehicle free for other work(go to loading zone)
                        }
                        else
                        {
                            airplane = null;
                        }
                        ChangeFuelStateAndEvent(FuelState.None);
                    }
                }
                break;
            case FuelState.SendToRefuel:
                {
                    // Same guard as GoToAirplane: no arrival until the event controller has set
                    // the path.
                    if (!onStartLocation && ReachTarget())  //on the refill position
                    {
                        ForceStop();
                        animator.SetTrigger("Refuel");
                        // Collisions stay off while the refill animation runs.
                        pathFollower.isCollidable = false;
                        ChangeFuelStateAndEvent(FuelState.Refueling);
                    }
                }
                break;
            // No polling here: the step ends when ChangeFuelStateAndEvent(ReturnFromRefuel) is
            // called from outside, as VehicleAudioVisualController.ReturnFromRefuel does.
            case FuelState.Refueling:
                {

                }
                break;
            case FuelState.ReturnFromRefuel:
                {
                    if (ReachTarget())  //on the start position
                    {
                        PlaySound(stopSound, false);
                        onStartLocation = true;
                        ForceStop();
                        // Clearing IsRefueling makes the vehicle idle and available for airplanes
                        // again.
                        IsRefueling = false;
                        ChangeFuelStateAndEvent(FuelState.None);
                    }
                }
                break;
        }
    }
    void FuelEventController()
    {
        switch (fuelEvent)
        {
            case FuelState.None:
                {

                }
                break;
            case FuelState.GoToAirplane:
                {
                    // Moving starts only after the start sound played by StartWork has ended.
                    if (EndOfSound())
                    {
                        PlaySound(moveSound, true);
                        onStartLocation = false;
                        // Route: shared fuel mid point, the plane's first fuel approach point,
                        // then the plane's fuel position.
                        pathFollower.SetDestination(new List<Node>
                        {
                            new Node(AirportManager.instance.fuelMidPoint, 0.6f),
                            new Node(airplane.fuel.midPoints[0]),
                            new Node(airplane.fuel.transform)
                        }, false, true);
                        fuelEvent = FuelState.None;
                    }
                }
                break;
            case FuelState.StopSound:
                {
                    fuelEvent = FuelState.None;
                }
                break;
            case FuelState.FillFuel:
                {
                    // Units flow only while the filling animation is active.
                    if (actionAnim)
                    {
                        // Time beyond the interval is dropped: with fuelInterval 1 and 0.3 s
                        // frames, a unit moves at 1.2 s and the count restarts at 0, so each unit
                        // takes about 1.2 s.
                        if ((nextFuelDelta += Time.deltaTime) >= fuelInterval)
                        {
                            nextFuelDelta = 0f;
                            // Each unit moves one from vehicle to plane and pays fuelUnitSellPrice
                            // at once.
                            airplane.currentFuel++;
                            fuelCurrentCapacity--;
                            GameManager.instance.Money += DataManager.instance.LevelData.VariablesData.fuelUnitSellPrice;
                            coinPoof.MakePuff();
                            // Running dry ends the visit even if the plane is not full;
                            // ReturnToStart then leaves it unmarked as fueled.
                            if (EmptyTank())
                            {
                                ReturnFromRefuelAirplane();
                                ChangeFuelStateAndEvent(FuelState.ReturnToStart);
                            }
                        }
                    }
                }
                break;
            case FuelState.StartSound:
                {
                    fuelEvent = FuelState.None;
                }
                break;
            case FuelState.ReturnToStart:
                {
                    // Waits for the idle animation triggered by ReturnFromRefuelAirplane before
                    // leaving.
                    if (idleAnim)
                    {
                        staffs.SetActive(false);
                        if (airplane.FullFuel())
                        {
                            // Only a completely filled plane is marked fueled; a partial fill
                            // leaves isFueledUp false.
                            airplane.airplaneController.isFueledUp = true;
                        }
                        destinationSet = true;
                        PlaySound(moveSound, true);
                        // The route back uses the plane's second and third fuel approach points,
                        // then the shared mid point and the start slot.
                        pathFollower.SetDestination(new List<Node>
                        {
                            new Node(airplane.fuel.midPoints[1]),
                            new Node(airplane.fuel.midPoints[2]),
                            new Node(AirportManager.instance.fuelMidPoint, 0.6f),
                            new Node(startLocation.midPoint),
                            new Node(startLocation.transform)
                        }, false, true);
                        fuelEvent = FuelState.None;
                    }
                }
                break;
            case FuelState.SendToRefuel:
                {
                    // Leaves only after the start sound from SendToRefuel ends.
                    if (EndOfSound())
                    {
                        PlaySound(moveSound, true);
                        pathFollower.SetDestination(new List<Node>
                        {
                            new Node(AirportManager.instance.fuelRefuelMidPoint, 0.6f),
                            new Node(VehiclesManager.instance.fuelRefuelPointOut, 0.6f),
                        }, false, true);
                        onStartLocation = false;
                        fuelEvent = FuelState.None;
                    }
                }
                break;
            case FuelState.Refueling:
                {
                    fuelEvent = FuelState.None;
                }
                break;
            case FuelState.ReturnFromRefuel:
                {
                    // Unlike the other moves this one does not wait for a sound, and the trailer
                    // position is reset before the path back is set.
                    pathFollower.resetTrailerPosition();
                    pathFollower.SetDestination(new List<Node>
                        {
                            new Node(AirportManager.instance.fuelRefuelMidPoint, 0.6f),
                            new Node(startLocation.midPoint),
                            new Node(startLocation.transform)
                        }, false, true);
                    fuelEvent = FuelState.None;
                }
                break;
        }
    }
    /// <summary>
    /// Setting both fields is what schedules the step's entry work; the event controller consumes
    /// fuelEvent on the next Update.
    /// </summary>
    public void ChangeFuelStateAndEvent(FuelState state)
    {
        this.fuelState = state;
        this.fuelEvent = state;
    }
    public void RefuelUnits()
    {
        // Refills to the current max, so a capacity raised by InitLevel is reached only at the
        // next refill.
        fuelCurrentCapacity = fuelMaxCapacity;
    }
    public void SendToRefuel()
    {
        // Ignored while the vehicle serves a plane or is already restocking.
        if(airplane == null && !IsRefueling)
        {
            IsRefueling = true;
            PlaySound(startSound, false);
            ChangeFuelStateAndEvent(FuelState.SendToRefuel);
        }
    }
    private bool EmptyTank()
    {
        if (fuelCurrentCapacity <= 0)
            return true;
        return false;
    }
    /// <summary>
    /// Shared exit from filling, used both when the plane is full and when the load runs out;
    /// clearing nextFuelDelta makes the next visit time its first unit from zero.
    /// </summary>
    void ReturnFromRefuelAirplane()
    {
        nextFuelDelta = 0;
        animator.SetTrigger("Idle");
        staffsAnimator.SetTrigger("Departure");
    }
    #endregion
#region InheritedHelperMethods
    protected override void StartWork()
    {
        PlaySound(startSound, false);
        ChangeFuelStateAndEvent(FuelState.GoToAirplane);
    }
    protected override void InitLevel(int level, bool isUpgrade = false)
    {
        // level is 1-based, so entry level - 1 is read and isUpgrade charges its price. workSpeed
        // becomes the seconds per fuel unit and capacity the new max, while the current load stays
        // as it is.
        ld_FuelUpgrade fuelUpgrade = DataManager.instance.LevelData.UpgradesData.fuelUpgrades[level - 1];
        if (isUpgrade)
        {
            GameManager.instance.Money -= fuelUpgrade.price;
        }
        speedLimit = fuelUpgrade.movementSpeed;
        pathFollower.SetNewSpeed(speedLimit);
        fuelInterval = fuelUpgrade.workSpeed;
        fuelMaxCapacity = fuelUpgrade.capacity;
        // A null material keeps the current one; activeRender is set either way.
        if (DataManager.instance.LevelData.GlobalData.fuelUpgradesMaterials[level - 1].material != null)
            meshRenderer.material = DataManager.instance.LevelData.GlobalData.fuelUpgradesMaterials[level - 1].material;
        activeRender = DataManager.instance.LevelData.GlobalData.fuelUpgradesMaterials[level - 1].render;
    }
    #endregion
}
