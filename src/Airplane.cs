/*
 * Runs one airplane through an ordered list of state wrappers taken from level data, and acts on
 * the tow, runway, gate, hangar, vehicles and characters as each state begins. Each frame, Update
 * calls CheckState. CheckState either waits until a confirmable state may proceed, or waits until
 * the current state ends, then advances stateIndex and calls StateSwitcher, which sets
 * airplaneState and either asks for confirmation or runs the state's Action. That Action calls
 * back into the A_ methods here. Progress is shared with AirplaneController through its flags
 * (stateRunning, needConfirmation, handling and hangar flags). A hangar visit swaps in the hangar
 * state list and restores the saved list, index and state once that list runs out. The static
 * ActiveAirplane holds the one selected airplane and keeps the card, side panel, camera, input and
 * highlight ring in step with it.
 */
using System.Collections;
using System.Collections.Generic;
using UI.Canvas.GameUI;
using UnityEngine;
using ACP = AirplanesManager.AirplaneConfirmPoints;

public class Airplane : ActivableObject
{
    /// <summary>
    /// Shared by every airplane and holds the single selected one; assign it only through
    /// ActiveAirplane so the old selection is undone and the UI follows.
    /// </summary>
    private static Airplane activeAirplane;

    public AudioClip idleSound, startSound, stopSound, landingSound;

    public Transform modelAirplane;
    public ParticleSystem[] motorSmokes;
    public ParticleSystem puffEffect, doorPuffEffect;
    public Sprite render;
    public AirplanesManager.AirplaneModel airplaneModel;
    public AirplanesManager.AirplaneSize airplaneSize;

    public Renderer[] renderers;

    /// <summary>
    /// Land counts are written by GeneratePassengersAndBaggage(false) and Takeoff counts by
    /// GeneratePassengersAndBaggage(true); the Land values are what CurrentMaxPassengersCount and
    /// CurrentMaxBaggageCount report before unloading ends.
    /// </summary>
    [HideInInspector]
    public int LandPassengersCount, TakeoffPassengersCount, LandBaggageCount, TakeoffBaggageCount;

    /// <summary>
    /// Both the landing and the boarding passenger counts are set equal to this by
    /// GeneratePassengersAndBaggage.
    /// </summary>
    public int seatsCount;
    /// <summary>
    /// Counted down in SpawnPassengers while unloading; CheckPassengers and CheckBaggages compare
    /// them with zero or with the new counts.
    /// </summary>
    [System.NonSerialized]
    public int currentPassengers, currentBaggage;

    /// <summary>
    /// SpawnPilotsAndStewards spawns pilotsCount pilots and then stewardsCount stewards; their sum
    /// is the full crew that CheckPilotsAndStewards expects.
    /// </summary>
    public int pilotsCount, stewardsCount;
    [System.NonSerialized]
    public int currentPilotsAndStewards;

    /// <summary>
    /// fuelTank and fuelUnitTick come from the size settings in InitVariables; FuelToFill is
    /// fuelTank minus currentFuel.
    /// </summary>
    [System.NonSerialized]
    public int fuelTank, currentFuel, fuelUnitTick;

    public int newPassengers, newBaggage;

    public _CharacterController.CharacterType pilotType = _CharacterController.CharacterType.Pilot;

    int reward;
    public int Reward
    {
        get => reward;
        // Negative values are clamped to zero. Reaching zero also turns off the controller's
        // timer, so airplaneController must be assigned before the first assignment; Awake does
        // this before Init.
        set
        {
            reward = value;
            if (reward <= 0)
            {
                reward = 0;
                airplaneController.EnableTimer = false;
                //Script
                if (GameManager.instance.IsLevel(-1))
                {
                    ScriptingManager.instance.ScriptingLevelS01.FillIcon();
                }
            }
        }
    }

    [HideInInspector]
    public float CurrentProgress;
    [HideInInspector]
    public bool FinishedInTime = true;
    [HideInInspector]
    public float CurrentTime
    {
        get => _currentTime;
        // The card is checked first because CurrentTime is already set in Init, and the card may
        // not exist yet at that point.
        set
        {
            _currentTime = value;
            if (AirplaneCard)
                AirplaneCard.UpdateTimer();
        }
    }
    public Vector3 hingeJointAnchor, hingeJointConnectedAnchor;

    [System.NonSerialized]
    public float AirplaneTime = 1 * 3600;
    [System.NonSerialized]
    public string callSign = string.Empty;
    [System.NonSerialized]
    public bool startNormally = true, passengersOut = true, baggageOut = true;
    [System.NonSerialized]
    public bool newAirplane = true;

    [HideInInspector]
    public bool ProgressFinished;
    public SkinnedMeshRenderer[] lettersPos;

    [System.NonSerialized]
    public int hangarTimerSpeed = 10;
    [System.NonSerialized]
    public bool isCollidable = true;
    [System.NonSerialized]
    public SelectRing selectRing;

    private bool _enabledForHandlingFromVehicle;
    private float _currentTime;

    #region Components
    [System.NonSerialized]
    public Tow tow;
    [System.NonSerialized]
    public Gate gate;
    [System.NonSerialized]
    public Runway runway;
    [System.NonSerialized]
    public UI.Cards.AirplaneCard AirplaneCard;
    [System.NonSerialized]
    public Rigidbody rigidBody;
    [System.NonSerialized]
    public Point door;
    [System.NonSerialized]
    public Transform baggage;
    [System.NonSerialized]
    public MultiplePoints fuel;
    [System.NonSerialized]
    public Transform towSpawnPoint;
    [System.NonSerialized]
    public Obstacle obstacle;
    [System.NonSerialized]
    public GameObject model;
    [System.NonSerialized]
    public bool isHangarPilotIn;
    [HideInInspector]
    public AirplaneController airplaneController;
    [System.NonSerialized]
    public StairVehicle stairs;
    #endregion
    #region States
    public int stateIndex, prevStateIndex;
    public AirplanesManager.AirplaneState prevState;
    /// <summary>
    /// Passed to AirportManager both to check that the gate-area path is free and to release those
    /// waypoints.
    /// </summary>
    private List<Waypoint> gateAreasList = new List<Waypoint>();
    public string Airport, Airlines, AirplaneName;
    public Sprite flag;
    [System.NonSerialized]
    public List<StatesData.StateWrapper> states;
    public AirplanesManager.AirplaneState _airplaneState;
    public AirplanesManager.AirplaneState airplaneState
    {
        get => _airplaneState;
        set
        {
            _airplaneState = value;
        }
    }
    /// <summary>
    /// Saved by SwitchToHangarStates and put back by RevertPrevStates; includedState is true only
    /// while the hangar list is in use.
    /// </summary>
    List<StatesData.StateWrapper> prevStates;
    bool includedState, prevStateRunning;
    /// <summary>
    /// Distance kept between the tow and the airplane, taken from the hinge anchors in
    /// CalculateTowDistance.
    /// </summary>
    float towDistance;
    #endregion
    [System.NonSerialized]
    public RunwayExit runwayExit;

    [HideInInspector]
    public AirplaneAudioVisualController avController;
    AudioSource audioSource;
    Collider[] colliders;
    bool checkgateAreasList;
    HangarInOut hangarInOut;

    /// <summary>
    /// Order matters here. Components and named children ("TowSpawnPoint", "Model", "Door", "Fuel",
    /// "Baggage") are looked up first, and a missing Model, Door or Fuel child causes a null
    /// reference. The model stays hidden and the colliders stay off until Spawn or A_Landing. Init
    /// comes last because the Reward setter it triggers uses airplaneController.
    /// </summary>
    private void Awake()
    {
        audioSource = GetComponentInChildren<AudioSource>();
        rigidBody = GetComponent<Rigidbody>();
        colliders = GetComponents<Collider>();
        
        obstacle = GetComponentInChildren<Obstacle>();
        airplaneController = GetComponent<AirplaneController>();
        selectRing = GetComponentInChildren<SelectRing>();
        selectRing.spriteRenderer.color = Color.green;
        selectRing.ShowRing(false);

        towSpawnPoint = transform.Find("TowSpawnPoint");
        model = transform.Find("Model").gameObject;
        door = transform.Find("Door").GetComponent<Point>();
        fuel = transform.Find("Fuel").GetComponent<MultiplePoints>();
        baggage = transform.Find("Baggage");

        avController = model.GetComponent<AirplaneAudioVisualController>();
        model.SetActive(false);
        EnableColliders(false);

        states = new List<StatesData.StateWrapper>(DataManager.instance.LevelData.StatesData.DefaultStateList.States);
        CalculateTowDistance();
        Init();
    }
    void Update()
    {
        CheckState();
    }
    /// <summary>
    /// Entering a gate place registers the obstacle once (the Contains check prevents duplicates)
    /// and slows the tow to that place's speed; tow must already be assigned.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        switch (other.tag)
        {
            case "GatePlace":
                if (!AirportManager.instance.obstaclesList.Contains(obstacle))
                {
                    AirportManager.instance.obstaclesList.Add(obstacle);
                }
                tow.SetSpeed(other.GetComponent<GatePlace>().speed);
                break;
        }
    }
    /// <summary>
    /// Runway exit frees only this airplane's own runway. The collider's lastAirplane stops the
    /// same airplane from freeing it again on a repeated exit from that collider. Leaving a gate
    /// place undoes OnTriggerEnter. Leaving the gate frees it only for this airplane's own gate,
    /// and only while moving to the start.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        switch (other.tag)
        {
            case "Runway":
                if (other.GetComponentInParent<Runway>() == runway)
                {
                    RunwayCollider runwayCollider = other.GetComponent<RunwayCollider>();
                    if (runwayCollider.lastAirplane != this)
                    {
                        runway.FreeRunway(true);
                        runwayCollider.lastAirplane = this;
                    }
                }
                break;
            case "GatePlace":
                AirportManager.instance.obstaclesList.Remove(obstacle);
                tow.SetNormalSpeed();
                break;
            case "Gate":
                if (airplaneState == AirplanesManager.AirplaneState.MoveFromGateToStart)
                {
                    Gate _gate = other.GetComponentInParent<Gate>();
                    if (gate == _gate)
                    {
                        _gate.isFree = true;
                    }
                }
                break;
        }
    }
    #region Properties

    /// <summary>
    /// Steps run in order. The old selection loses its ring, card highlight and free-gate
    /// highlight; then the field and the input manager take the new value. The side panel toggles
    /// only when a different airplane is selected, and null hides the panel. The old and the new
    /// airplane both need an AirplaneCard.
    /// </summary>
    public static Airplane ActiveAirplane
    {
        get => activeAirplane;
        set
        {
            if (activeAirplane != null)
            {
                activeAirplane.ShowHighlightRing(false);
                activeAirplane.AirplaneCard.ChangeCardStateTo(UI.Cards.AirplaneCard.state.normal);
                AirportManager.instance.HighlightFreeGates(false);
            }

            Airplane prevActiveAirplane = activeAirplane;
            activeAirplane = value;
            InputManager.instance.activeObject = value;

            if (value != null)
            {
                activeAirplane.AirplaneCard.ChangeCardStateTo(UI.Cards.AirplaneCard.state.active);

                if (prevActiveAirplane != activeAirplane)
                {
                    GameUICanvas.instance.sidePanelWrapper.ToggleAirplaneSidePanel();
                }

                activeAirplane.CameraSetup();
                activeAirplane.ShowHighlightRing(true);
            }
            else
            {
                GameUICanvas.instance.sidePanelWrapper.HideSidePanel();
            }
        }
    }
    public bool isActive
    {
        get
        {
            return this == ActiveAirplane ? true : false;
        }
    }
    /// <summary>
    /// Reports the boarding target once unloading has finished, otherwise the landed count; for
    /// example, with 10 landed and 12 new passengers it returns 10 until isPersonsOut, then 12.
    /// </summary>
    public float CurrentMaxPassengersCount
    {
        get
        {
            if (airplaneController.isPersonsOut)
                return newPassengers;
            else
                return LandPassengersCount;
        }
    }
    public float CurrentMaxBaggageCount
    {
        get
        {
            if (airplaneController.isBaggageOut)
                return newBaggage;
            else
                return LandBaggageCount;
        }
    }

    /// <summary>
    /// Setting this also shows or hides the select ring, so the ring follows vehicle-handling
    /// availability.
    /// </summary>
    public bool EnabledForHandlingFromVehicle
    {
        get => _enabledForHandlingFromVehicle;
        set
        {
            _enabledForHandlingFromVehicle = value;
            selectRing.ShowRing(value);
        }
    }
    public float MaxTimer
    {
        get => AirplaneTime;
        set
        {
            AirplaneTime = value;
        }
    }
    public AirplanesManager.AirplaneState AirplaneState
    {
        get => airplaneState;
    }
    public int MaxPersonalCount
    {
        get => pilotsCount + stewardsCount;
    }
    public int CurrentPersonsCount
    {
        get => currentPassengers + currentPilotsAndStewards;
    }
    public int MaxPersonsCount
    {
        get => MaxPersonalCount + seatsCount;
    }
    /// <summary>
    /// Remaining time as a percentage of MaxTimer; for example, 900 of 3600 gives 25, which makes
    /// isTimeCritical true because it is below 30.
    /// </summary>
    public float TimerPerc
    {
        get => (CurrentTime / MaxTimer) * 100;
    }
    public bool isTimeCritical
    {
        get =>
            TimerPerc < 30;
    }
    #endregion

    #region BasicMethods

    /// <summary>
    /// The start and stop clips play once, while IdleSound loops; each one replaces whatever the
    /// single AudioSource was playing.
    /// </summary>
    public void StartEngineSound()
    {
        audioSource.loop = false;
        audioSource.clip = startSound;
        audioSource.Play();
    }
    public void StopEngineSound()
    {
        audioSource.loop = false;
        audioSource.clip = stopSound;
        audioSource.Play();
    }
    public void IdleSound()
    {
        audioSource.loop = true;
        audioSource.clip = idleSound;
        audioSource.Play();
    }
    public void LandingSound()
    {
        // Landing also shows the model, so the landing clip and the visible airplane start
        // together.
        model.SetActive(true);
        audioSource.loop = false;
        audioSource.clip = landingSound;
        audioSource.Play();
    }

    /// <summary>
    /// Only the upper bound is checked before playing.
    /// </summary>
    public void EmitMotorSmoke(int index)
    {
        if (index < motorSmokes.Length)
        {
            motorSmokes[index].Play();
        }
        else
        {
            Debug.LogWarning("Index out of range motorSmokes array");
        }
    }
    public void SetHandlingDone()
    {
        airplaneController.isBaggageIn = true;
        airplaneController.isPersonsIn = true;
        airplaneController.isFueledUp = true;
    }
    public bool IsHandlingDone()
    {
        return
            airplaneController.isBaggageIn &&
            airplaneController.isPersonsIn &&
            airplaneController.isFueledUp;
    }
    /// <summary>
    /// Showing the ring is refused in the None, Landing and Takeoff states; hiding always goes
    /// through.
    /// </summary>
    public void ShowHighlightRing(bool show)
    {
        if (show)
        {
            if (airplaneState == AirplanesManager.AirplaneState.None || airplaneState == AirplanesManager.AirplaneState.Landing || airplaneState == AirplanesManager.AirplaneState.Takeoff)
            {
                return;
            }
        }

        selectRing.ShowRing(show);
    }
    public void AssignMaterial(Material material)
    {
        foreach (Renderer renderer in renderers)
        {
            renderer.material = material;
        }
    }
    /// <summary>
    /// Does nothing past the end of the state list or in state None. A state with moveCamera puts
    /// the camera at that state's fixed pose. Otherwise the camera follows this airplane, except
    /// when called from a state switch, so switching states does not take the camera back.
    /// </summary>
    public void CameraSetup(bool stateSwitched = false)
    {
        if (stateIndex < states.Count && airplaneState != AirplanesManager.AirplaneState.None)
        {
            if (states[stateIndex].moveCamera)
                CameraTargetFollower.instance.SetCameraTransform(states[stateIndex].cameraPosition, states[stateIndex].cameraRotation, states[stateIndex].cameraSize);
            else
            {
                if (!stateSwitched)
                    CameraTargetFollower.instance.FollowingObject = gameObject;
            }
        }
    }
    /// <summary>
    /// In levels -1 and -2, the model and call sign go back to WavesManager and its count goes up
    /// by one. The parent object is destroyed, so this component is expected to sit under a root
    /// parent.
    /// </summary>
    public void DestroyAirplane()
    {
        AirportManager.instance.ActiveAirplanesList.Remove(this);
        if (GameManager.instance.IsLevel(-1) || GameManager.instance.IsLevel(-2))
        {
            WavesManager.instance.FreeAirplane(airplaneModel, callSign);
            WavesManager.instance.AirplanesCount++;
        }
        Destroy(transform.parent.gameObject);
    }
    public void Spawn()
    {
        EnableColliders(true);
        model.SetActive(true);
        this.enabled = true;
    }
    /// <summary>
    /// Selection is cleared before the card is destroyed, because the ActiveAirplane setter still
    /// changes the old airplane's card. The remaining Reward is added to both score and money, the
    /// runway is freed, the counters are updated, and destruction waits for the puff to finish.
    /// </summary>
    public void Despawn()
    {
        model.SetActive(false);
        if (ActiveAirplane == this)
        {
            ActiveAirplane = null;
        }
        GameUICanvas.instance.cardsWrapper.airplaneCardsWrapper.DestroyCard(AirplaneCard);
        MakePuffOnAirplaneLocation();
        AudioManager.instance.PlayPurchaseSound();
        GameManager.instance.Score += Reward;
        GameManager.instance.Money += Reward;
        runway.FreeRunway(true);
        AirportManager.instance.AirplanesLeft--;
        AirportManager.instance.AirplanesTookOffCount++;
        StartCoroutine(DespawnCoroutine());
    }
    /// <summary>
    /// Waiting until the end of the frame first lets the puff emitted in the same frame count as
    /// playing before the WaitWhile checks it; with destroy false the coroutine only waits.
    /// </summary>
    public IEnumerator DespawnCoroutine(bool destroy = true)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitWhile(() => puffEffect.isEmitting || puffEffect.isPlaying);

        if (destroy)
            DestroyAirplane();
    }
    public bool IsWaitingForGate()
    {
        if (airplaneState == AirplanesManager.AirplaneState.WaitForGate)
        {
            return true;
        }
        return false;
    }
    public bool IsReadyForTakeoff()
    {
        // Requires both the ReadyForTakeoff state and a free gate-area path.
        if (airplaneState == AirplanesManager.AirplaneState.ReadyForTakeoff && CanMoveToStart())
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Not a pure query: when it returns true it has already called runway.FreeRunway(false), so
    /// call it only when the airplane will take the runway.
    /// </summary>
    public bool IsWaitingForTakeoff()
    {
        if (airplaneState == AirplanesManager.AirplaneState.WaitForTakeoff && runway.isFree)
        {
            runway.FreeRunway(false);
            return true;
        }
        return false;
    }
    /// <summary>
    /// While unloading, it succeeds only at zero passengers; while boarding, only when
    /// currentPassengers equals newPassengers exactly.
    /// </summary>
    public bool CheckPassengers()
    {
        if (passengersOut)
        {
            if (currentPassengers == 0)
                return true;
            return false;
        }

        if (newPassengers == currentPassengers)
            return true;
        return false;
    }
    public bool CheckPilotsAndStewards()
    {
        if (pilotsCount + stewardsCount == currentPilotsAndStewards)
        {
            return true;
        }
        return false;
    }
    public bool NoPilotsAndStewards()
    {
        if (currentPilotsAndStewards == 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Uses &lt;= and &gt;= rather than equality, so an overshoot in either direction still counts
    /// as done.
    /// </summary>
    public bool CheckBaggages()
    {
        if (baggageOut)
        {
            if (currentBaggage <= 0)
                return true;
        }
        else
        {
            if (currentBaggage >= newBaggage)
                return true;
        }
        return false;
    }
    public bool FullFuel()
    {
        if (currentFuel == fuelTank)
        {
            return true;
        }
        return false;
    }
    public int FuelToFill()
    {
        return fuelTank - currentFuel;
    }
    /// <summary>
    /// If the hangar has no free in/out slot, nothing happens and the airplane keeps its current
    /// states.
    /// </summary>
    public void SendToHangar()
    {
        hangarInOut = AirportManager.instance.hangar.GetFreeInOut();
        if (hangarInOut != null)
        {
            AirportManager.instance.hangar.CaptureSlot(this, hangarInOut.index);
            _SendToHangar();
        }
    }
    #endregion

    #region StartPreparings
    private void Init()
    {
        InitVariables();
    }
    /// <summary>
    /// Position i gets the material for character i of the sign, and positions past its length are
    /// hidden; for example, "AB1" on five positions sets three and hides two. Hidden positions are
    /// not shown again here.
    /// </summary>
    public void AssignCallSign(string sign)
    {
        callSign = sign;
        for (int i = 0; i < lettersPos.Length; i++)
        {
            if (callSign.Length > i)
            {
                lettersPos[i].material = globalUIManager.instance.letters[callSign[i].ToString()];
            }
            else
            {
                lettersPos[i].gameObject.SetActive(false);
            }
        }

    }
    /// <summary>
    /// The size picks the fuel, timer and reward settings. Reward goes through its setter, so a
    /// configured reward of zero or less disables the timer right away. The timer then starts full.
    /// </summary>
    private void InitVariables()
    {
        switch (airplaneSize)
        {
            case AirplanesManager.AirplaneSize.Small:
                fuelTank = AirplanesManager.instance.airsm_FuelUnits;
                fuelUnitTick = AirplanesManager.instance.airsm_FuelUnitTick;

                AirplaneTime = AirplanesManager.instance.airsm_Time;
                Reward = AirplanesManager.instance.airsm_Reward;
                break;
            case AirplanesManager.AirplaneSize.Medium:
                fuelTank = AirplanesManager.instance.airmd_FuelUnits;
                fuelUnitTick = AirplanesManager.instance.airmd_FuelUnitTick;

                AirplaneTime = AirplanesManager.instance.airmd_Time;
                Reward = AirplanesManager.instance.airmd_Reward;
                break;
            case AirplanesManager.AirplaneSize.Large:
                fuelTank = AirplanesManager.instance.airlg_FuelUnits;
                fuelUnitTick = AirplanesManager.instance.airlg_FuelUnitTick;

                AirplaneTime = AirplanesManager.instance.airlg_Time;
                Reward = AirplanesManager.instance.airlg_Reward;
                break;
        }

        CurrentTime = AirplaneTime;
    }
    /// <summary>
    /// stateRunning is set before StateSwitcher so CheckState picks up a non-confirmable first
    /// state at once.
    /// </summary>
    public void StartFirstState()
    {
        stateIndex = 0;
        airplaneController.stateRunning = true;
        StateSwitcher();
    }

    public void SwitchNextState()
    {
        stateIndex++;
        StateSwitcher();
    }
    public bool CanStateProceed()
    {
        return states[stateIndex].AirplaneState.CanProceed(this);
    }
    /// <summary>
    /// Two modes. While a confirmation is pending and stateRunning is true, the state starts once
    /// it has no handler or CanProceed passes; otherwise stateRunning drops to false and checking
    /// pauses until the controller sets it again. While running without a pending confirmation,
    /// stateIndex advances when the state has no handler or StateEnded returns true.
    /// </summary>
    private void CheckState()
    {
        if (airplaneController.needConfirmation && airplaneController.stateRunning)
        {
            if (states[stateIndex].AirplaneState == null || CanStateProceed())
            {
                airplaneController.needConfirmation = false;
                airplaneController.StateConfirmed();

                if (states[stateIndex].stateConfirmSound != null)
                {
                    AudioManager.instance.PlaySFXSound(states[stateIndex].stateConfirmSound);
                }

                StartState();
            }
            else
            {
                airplaneController.stateRunning = false;
            }
        }
        else if (airplaneController.stateRunning)
        {
            if (states[stateIndex].AirplaneState == null || states[stateIndex].AirplaneState.StateEnded(this))
            {
                stateIndex++;
                StateSwitcher();
            }
        }
    }
    /// <summary>
    /// Within the list, airplaneState comes from the handler if there is one. A confirmable state
    /// stops running and asks the controller for confirmation; any other state starts at once. A
    /// confirm point other than None is applied, and it counts as already confirmed only for
    /// non-confirmable states. Past the end of the list, a hangar list returns to the saved states;
    /// otherwise the airplane stops running.
    /// </summary>
    private void StateSwitcher()
    {
        if (stateIndex < states.Count)
        {
            if (states[stateIndex].AirplaneState != null)
            {
                airplaneState = states[stateIndex].AirplaneState.GetAirplaneState();
                if (airplaneState == AirplanesManager.AirplaneState.MoveFromExitToHolding)
                {
                    // The ring is suppressed during Landing, so a selected airplane gets it back
                    // here once it moves to holding.
                    if (ActiveAirplane == this)
                    {
                        ShowHighlightRing(true);
                    }
                }
            }

            if (states[stateIndex].Confirmable)
            {
                airplaneController.stateRunning = false;
                airplaneController.needConfirmation = true;
                airplaneController.DemandStateConfirmation();
            }
            else
            {
                airplaneController.needConfirmation = false;
                StartState();
            }

            if (states[stateIndex].acp != ACP.None)
            {
                airplaneController.ChangeACP(states[stateIndex].acp);
                airplaneController.confirmPointConfirmed = !(states[stateIndex].Confirmable);
            }

            if (activeAirplane == this)
                CameraSetup(true);
        }
        else if (includedState)
        {
            RevertPrevStates();
        }
        else
        {
            airplaneController.stateRunning = false;
        }
    }
    /// <summary>
    /// stateRunning is set after the action so CheckState watches for StateEnded from the next
    /// frame.
    /// </summary>
    private void StartState()
    {
        if (states[stateIndex].AirplaneState != null)
        {
            states[stateIndex].AirplaneState.Action(this);
        }
        airplaneController.stateRunning = true;
    }

    /// <summary>
    /// Jumps to the first state whose handler reports the given state; if none matches, it only
    /// logs and leaves the index unchanged.
    /// </summary>
    public void SearchAndSetState(AirplanesManager.AirplaneState airplaneState)
    {
        for (int i = 0; i < states.Count; i++)
        {
            if (states[i].AirplaneState != null && states[i].AirplaneState.GetAirplaneState() == airplaneState)
            {
                stateIndex = i;
                StateSwitcher();
                return;
            }
        }
        Debug.Log("State has not been found.");
    }

    public void MakePuffOnAirplaneLocation()
    {
        puffEffect.transform.position = modelAirplane.position;
        MakePuff();
    }
    /// <summary>
    /// Baggage is Abs of an integer in [n-4, n+4], because the int Random.Range excludes its
    /// maximum. For example, 10 seats gives 6 to 14 bags, and 2 seats gives -2 to 6, which folds to
    /// 0 to 6. generateNew fills the boarding counts; otherwise it fills the landed counts.
    /// </summary>
    public void GeneratePassengersAndBaggage(bool generateNew)
    {
        if (generateNew)
        {
            newPassengers = seatsCount;
            newBaggage = Mathf.Abs(Random.Range(newPassengers - 4, newPassengers + 5));
            TakeoffPassengersCount = newPassengers;
            TakeoffBaggageCount = newBaggage;
        }
        else
        {
            currentPassengers = seatsCount;
            currentBaggage = Mathf.Abs(Random.Range(currentPassengers - 4, currentPassengers + 5));
            LandPassengersCount = currentPassengers;
            LandBaggageCount = currentBaggage;
        }
    }
    /// <summary>
    /// The flag is set and the lists are swapped before StartFirstState, so index 0 refers to the
    /// hangar list.
    /// </summary>
    public void _SendToHangar()
    {
        airplaneController.isHangarInProgress = true;
        SwitchToHangarStates();
        StartFirstState();
    }
    public void PrepareForLanding()
    {
        this.enabled = true;
        StartFirstState();
    }
    public void SetNormalSpeedAndAcceleration()
    {
        tow.SetNormalAcceleration();
        tow.SetNormalSpeed();
    }
    public void ReleaseGateAreas()
    {
        AirportManager.instance.ReleaseWaypoints(gameObject, gateAreasList);
    }
    /// <summary>
    /// The gate-side offset where the tow should stop, towDistance units along the gate's forward
    /// axis.
    /// </summary>
    public Vector3 TowDistance()
    {
        return gate.transform.forward * towDistance;
    }
    /// <summary>
    /// Returns the tow to normal speed once the gate-area path is free, and clears the check flag
    /// so this happens only once.
    /// </summary>
    void CheckGateAreasList()
    {
        if (checkgateAreasList)
        {
            if (AirportManager.instance.IsGateAreaPathFree(gameObject, gateAreasList))
            {
                checkgateAreasList = false;
                tow.SetNormalSpeed();
            }
        }
    }
    /// <summary>
    /// For example, anchor z 2 and connected anchor z 3 give 5; Abs keeps the result positive when
    /// both are negative.
    /// </summary>
    void CalculateTowDistance()
    {
        towDistance = Mathf.Abs(hingeJointAnchor.z + hingeJointConnectedAnchor.z);
    }

    bool CanMoveToStart()
    {
        return AirportManager.instance.IsGateAreaPathFree(gateAreasList);
    }
    public void EnableColliders(bool enable)
    {
        foreach (Collider collider in colliders)
        {
            collider.enabled = enable;
        }
    }
    /// <summary>
    /// Delayed to the end of the frame so the puff comes after the model has been activated in
    /// A_Landing.
    /// </summary>
    IEnumerator LandingPuff()
    {
        yield return new WaitForEndOfFrame();
        MakePuffOnAirplaneLocation();
    }
    #endregion

    #region StateFunctions

    //Handle
    public void H_EnablePersonsIn()
    {

    }

    public void H_PersonsIsIn()
    {
    }

    public void H_EnableBaggageIn()
    {
    }

    public void H_BaggageIsIn()
    {
    }

    public void H_FueledUp()
    {
    }

    public void H_EnableHandleMarkers()
    {
    }

    //Actions
    public void A_Landing()
    {
        // Turns collidable, claims the runway, shows the model, starts the landing animation and
        // puffs one frame later.
        EnableColliders(true);
        runway.FreeRunway(false);
        model.SetActive(true);
        avController.Land();
        StartCoroutine(LandingPuff());
    }

    public void A_MoveFromRunwayToExit()
    {
        // Always uses the first runway exit; runwayExit is stored here and used again later for
        // the holding point.
        runwayExit = runway.runwayExits[0];
        tow.agentController.SetDestination(runwayExit.transform);
        tow.agentController.reachDistanceOffset = 2.0f;
    }

    public void A_MoveFromExitToHolding()
    {
        // Relies on runwayExit stored by A_MoveFromRunwayToExit.
        tow.agentController.SetDestination(runwayExit.holdingPoint.transform);
        StartCoroutine(tow.CaptureWaypoints(true));
    }

    public void A_WaitForGate()
    {
        tow.SetZeroSpeed();
    }

    public void A_MoveFromHoldingToGate()
    {
        // The destination is offset by TowDistance so the tow stops ahead of the gate and the
        // airplane behind it ends up at the gate.
        tow.agentController.SetDestination(gate.transform, gate.transform.position + TowDistance());
        StartCoroutine(tow.CaptureWaypoints(true));
    }
    public void A_StopEngine()
    {
        // Detaches from the tow and releases its waypoints and gate areas; the "Takeoff" area mask
        // is set for the tow's later trip to the start.
        isCollidable = false;
        airplaneController.StartFuelCoroutine(false);
        avController.StopEngine();
        tow.agentController.SetAgentAreaMask("Takeoff");
        tow.EnableTow(false);
        tow.ReleaseWaypoints();
        ReleaseGateAreas();
    }

    public void A_Handle()
    {
        // During a hangar visit, reaching handling marks the hangar work as done.
        if (airplaneController.isHangarInProgress)
        {
            airplaneController.isHangarDone = true;
        }
        isCollidable = false;
        airplaneController.StartFuelCoroutine(false);
    }
    public void A_StopHandle()
    {
        stairs = null;
    }

    public void A_StartEngine()
    {
        avController.StartEngine();
    }

    public void A_ReadyForTakeOff()
    {
    }

    public void A_MoveFromGateToStart()
    {
        // Collidable again and reattached to the tow before driving to the runway start point.
        isCollidable = true;
        tow.EnableTow(true);
        tow.agentController.SetDestination(runway.startPoint);
        StartCoroutine(tow.CaptureWaypoints(true));
    }

    public void A_WaitForTakeOff()
    {
    }

    public void A_MoveFromStartToRunway()
    {
        // The timer stops here, so time spent on the runway no longer counts down.
        airplaneController.EnableTimer = false;
        tow.SetNewSpeed(1);
        tow.agentController.SetDestination(runway.takeoffPoint);
    }

    public void A_TakeOff()
    {
        // Kinematic so physics no longer moves the body while IE_TakeOff turns it.
        rigidBody.isKinematic = true;
        ShowHighlightRing(false);
        avController.TakeOff();
        StartCoroutine(IE_TakeOff());
    }
    /// <summary>
    /// Works only with an idle vehicle. Before unloading ends, it starts unloading once and
    /// remembers the vehicle. After that, boarding starts once, and only if the terminal has
    /// incoming capacity for newPassengers; that capacity is reserved first. Otherwise a terminal
    /// warning is shown.
    /// </summary>
    public void A_Stairs(VehicleController vehicle, bool deselectAirplanes = false)
    {
        if (vehicle.airplane == null)
        {
            if (!airplaneController.isPersonsOut)
            {
                if (!airplaneController.isPersonsOutCalled)
                {
                    vehicle.StartWork(this);
                    airplaneController.UsedStairsVehicle = vehicle;
                    airplaneController.isPersonsOutCalled = true;
                    airplaneController.isPersonsOutInProgress = true;
                    if (deselectAirplanes)
                        AirportManager.instance.DeselectAllPlanes();
                }
            }
            else if (!airplaneController.isPersonsIn)
            {
                if (AirportManager.instance.terminal.CurrentIncomingCapacity >= newPassengers)
                {
                    if (!airplaneController.isPersonsInCalled)
                    {
                        AirportManager.instance.terminal.ReserveIncomingPassengers(newPassengers);
                        vehicle.StartWork(this);
                        airplaneController.isPersonsInCalled = true;
                        airplaneController.isPersonsInInProgress = true;

                        if (deselectAirplanes)
                            AirportManager.instance.DeselectAllPlanes();
                    }
                }
                else
                {
                    GameUICanvas.instance.statusBar.TerminalWarning();
                }
            }
        }
    }
    /// <summary>
    /// Same two phases as A_Stairs but without a capacity check; only the unloading vehicle is
    /// remembered.
    /// </summary>
    public void A_Baggage(VehicleController vehicle, bool deselectAirplanes = false)
    {
        if (vehicle.airplane == null)
        {
            if (!airplaneController.isBaggageOut)
            {
                if (!airplaneController.isBaggageOutCalled)
                {
                    vehicle.StartWork(this);
                    airplaneController.UsedBaggageVehicle = vehicle;
                    airplaneController.isBaggageOutCalled = true;
                    airplaneController.isBaggageOutInProgress = true;

                    if (deselectAirplanes)
                        AirportManager.instance.DeselectAllPlanes();
                }
            }
            else if (!airplaneController.isBaggageIn)
            {
                if (!airplaneController.isBaggageInCalled)
                {
                    vehicle.StartWork(this);
                    airplaneController.isBaggageInCalled = true;
                    airplaneController.isBaggageInInProgress = true;

                    if (deselectAirplanes)
                        AirportManager.instance.DeselectAllPlanes();
                }
            }
        }
    }
    /// <summary>
    /// The vehicle must be a FuelVehicle or the cast throws. Refuelling starts only if the vehicle
    /// is idle and not refuelling, the airplane is not fueled or already called, and the vehicle
    /// holds enough; for example, 40 units needed with 30 available does nothing.
    /// </summary>
    public void A_Fuel(VehicleController vehicle, bool deselectAirplanes = false)
    {
        if (vehicle.airplane == null)
        {
            FuelVehicle fuelvehicle = (FuelVehicle)vehicle;
            if (!fuelvehicle.IsRefueling && !airplaneController.isFueledUp && !airplaneController.isFueledUpCalled && FuelToFill() <= fuelvehicle.fuelCurrentCapacity)
            {
                vehicle.StartWork(this);
                airplaneController.UsedFuelVehicle = vehicle;
                airplaneController.isFueledUpCalled = true;
                airplaneController.isFueledUpInProgress = true;

                if (deselectAirplanes)
                    AirportManager.instance.DeselectAllPlanes();
            }
        }
    }
    public void A_PrepareForHangar()
    {
        // Needs hangarInOut from SendToHangar, which A_MoveToHangar and the hangar actions use
        // next.
        airplaneController.isMovingToHangar = true;
        avController.animator.SetTrigger("HangarIn");
    }
    public void A_MoveToHangar()
    {
        // The gate is freed on leaving, so other airplanes can take it during the hangar visit.
        isCollidable = true;
        gate.isFree = true;
        tow.EnableTow(true);
        tow.agentController.SetDestination(hangarInOut.hangarIn);
        StartCoroutine(tow.CaptureWaypoints(true));
    }
    public void A_HangarWork()
    {
        // Inside the hangar, the sound is muted, the door is closed and the hangar timer runs. The
        // tow agent is switched off, set to the "Land" mask and placed at the hangar exit, and the
        // airplane is placed towDistance ahead of it with the exit's rotation, ready to leave.
        audioSource.mute = true;
        hangarInOut.CloseDoor(true);
        airplaneController.isMovingToHangar = false;
        airplaneController.isInHangar = true;
        airplaneController.EnableHangarTimer(true);

        tow.agentController.DisableAgent();
        tow.agentController.SetAgentAreaMask("Land");

        GeneralMethods.SetTransform(tow.gameObject, hangarInOut.hangarOut);
        transform.SetPositionAndRotation(tow.transform.position + tow.transform.forward * towDistance, hangarInOut.hangarOut.rotation);
        isCollidable = false;
    }
    public void A_ReadyForMoveFromHangar()
    {

    }
    public void A_MoveFromHangar()
    {
        // Pays the hangar reward, reopens the door, releases the slot and clears gate and
        // hangarInOut, then drives back to the holding point of the runway exit remembered from
        // landing.
        GameManager.instance.Money += Hangar.reward;
        AudioManager.instance.PlayPurchaseSound();
        audioSource.mute = false;
        hangarInOut.OpenDoor(false);
        airplaneController.isInHangar = false;
        gate = null;
        AirportManager.instance.hangar.ReleaseSlot(this, hangarInOut.index);
        hangarInOut = null;
        isCollidable = true;
        tow.agentController.SetDestination(runwayExit.holdingPoint.transform);
        StartCoroutine(tow.CaptureWaypoints(true));
    }
    public void A_HangarPilotIn()
    {
        // One pilot walks from the departures point to the door.
        _CharacterController pilot = CharactersManager.instance.GetFreePilot(pilotType);
        GeneralMethods.SetTransform(pilot.gameObject, AirportManager.instance.terminal.departuresPoint.transform);
        pilot.airplane = this;
        pilot.gameObject.SetActive(true);
        pilot.WalkAnimation(true);
        pilot.SetDestination(door.transform, AirportManager.instance.terminal.departuresPoint.midPoint, door.midPoint, 0.4f, true, false, _CharacterController.Direction.HangarPilotIn);
    }
    public void A_HangarPilotOut()
    {
        // The pilot starts at the door turned 180 degrees so it faces away from the airplane, then
        // walks to arrivals; this marks the hangar visit as finished.
        _CharacterController pilot = CharactersManager.instance.GetFreePilot(pilotType);
        GeneralMethods.SetTransform(pilot.gameObject, door.transform);
        pilot.transform.rotation *= Quaternion.Euler(0, 180f, 0);
        pilot.airplane = this;
        pilot.gameObject.SetActive(true);
        pilot.WalkAnimation(true);
        pilot.SetDestination(AirportManager.instance.terminal.arrivalsPoint.transform, AirportManager.instance.terminal.arrivalsPoint.midPoint, true, false, _CharacterController.Direction.FromAirplaneToTerminal);
        MakeDoorPuff();
        airplaneController.isHangarDone = true;
        airplaneController.isHangarInProgress = false;
    }
    /// <summary>
    /// passengersOut sets the direction, and the door is used when there are no stairs. Stairs are
    /// remembered only when boarding. After an optional 4-second delay, pilots and then stewards
    /// spawn 0.5 to 1 seconds apart. Only unloading decreases currentPilotsAndStewards, one frame
    /// after each spawn.
    /// </summary>
    public IEnumerator SpawnPilotsAndStewards(StairVehicle stairs, bool delayStart)
    {
        if (!passengersOut)
            this.stairs = stairs;
        Transform source, target, midpoint;

        if (passengersOut)
        {
            if (stairs == null)
                source = door.transform;
            else
                source = stairs.passengersEntryPlace;
            target = AirportManager.instance.terminal.arrivalsPoint.transform;
            midpoint = AirportManager.instance.terminal.arrivalsPoint.midPoint.transform;
        }
        else
        {
            source = AirportManager.instance.terminal.departuresPoint.transform;
            if (stairs == null)
                target = door.transform;
            else
                target = stairs.passengersEntryPlace;
            midpoint = AirportManager.instance.terminal.departuresPoint.midPoint.transform;
        }

        if (delayStart)
            yield return new WaitForSeconds(4);

        for (int i = 0; i < pilotsCount; i++)
        {
            _CharacterController pilot = CharactersManager.instance.GetFreePilot(pilotType);
            SpawnCharacter(pilot, source, target, midpoint);

            if (passengersOut)
            {
                if (stairs != null)
                    stairs.MakePuffCharacter();
                yield return new WaitForEndOfFrame();
                currentPilotsAndStewards--;
            }
            else
            {
                AirportManager.instance.terminal.MakePuff(Terminal.PuffLocation.Departures);
            }

            yield return new WaitForSeconds(Random.Range(0.5f, 1));
        }
        for (int i = 0; i < stewardsCount; i++)
        {
            _CharacterController steward = CharactersManager.instance.GetFreeSteward();
            SpawnCharacter(steward, source, target, midpoint);

            if (passengersOut)
            {
                if (stairs != null)
                    stairs.MakePuffCharacter();
                yield return new WaitForEndOfFrame();
                currentPilotsAndStewards--;
            }
            else
            {
                AirportManager.instance.terminal.MakePuff(Terminal.PuffLocation.Departures);
            }

            yield return new WaitForSeconds(Random.Range(0.5f, 1));
        }

    }

    /// <summary>
    /// Unlike the crew version, this needs stairs. The amount is fixed at the start. Each unloaded
    /// passenger pays passengerReward; for example, 10 passengers at 5 give 50. Boarding takes each
    /// passenger out of the terminal.
    /// </summary>
    public IEnumerator SpawnPassengers(StairVehicle stairs)
    {
        if (!passengersOut)
            this.stairs = stairs;

        int amount = 0;
        Transform source, target, midpoint;

        if (passengersOut)
        {
            source = stairs.passengersEntryPlace;
            target = AirportManager.instance.terminal.arrivalsPoint.transform;
            midpoint = AirportManager.instance.terminal.arrivalsPoint.midPoint.transform;
            amount = currentPassengers;
        }
        else
        {
            source = AirportManager.instance.terminal.departuresPoint.transform;
            target = stairs.passengersEntryPlace;
            midpoint = AirportManager.instance.terminal.departuresPoint.midPoint.transform;
            amount = newPassengers;
        }


        for (int i = 0; i < amount; i++)
        {
            _CharacterController passenger = CharactersManager.instance.GetFreePassenger();
            SpawnCharacter(passenger, source, target, midpoint);

            if (passengersOut)
            {
                GameManager.instance.Money += DataManager.instance.LevelData.VariablesData.passengerReward;
                stairs.MakePuffCoin();
                stairs.MakePuffCharacter();
                yield return new WaitForEndOfFrame();
                currentPassengers--;
            }

            else
            {
                AirportManager.instance.terminal.MakePuff(Terminal.PuffLocation.Departures);
                AirportManager.instance.terminal.DecreasePassengers(passenger, true, false);
            }

            yield return new WaitForSeconds(Random.Range(0.5f, 1));
        }
    }

    /// <summary>
    /// The two midpoints swap order with the direction, so the path always runs through the door's
    /// midpoint on the airplane side.
    /// </summary>
    public void SpawnCharacter(_CharacterController character, Transform source, Transform target, Transform midPoint)
    {
        character.transform.rotation = Quaternion.LookRotation(source.forward);
        character.transform.position = source.position;
        character.gameObject.SetActive(true);
        character.WalkAnimation(true);

        if (passengersOut)
        {
            character.SetDestination(target, door.midPoint, midPoint, 0.5f, true, false, _CharacterController.Direction.FromAirplaneToTerminal);
        }
        else
        {
            character.SetDestination(target, midPoint, door.midPoint, 0.5f, true, false, _CharacterController.Direction.FromTerminalToAirplane);
        }

        character.airplane = this;
    }
    /// <summary>
    /// Saves the index, list, state and running flag, which are exactly what RevertPrevStates puts
    /// back.
    /// </summary>
    void SwitchToHangarStates()
    {
        prevStateIndex = stateIndex;
        stateIndex = 0;

        prevStates = states;
        states = DataManager.instance.LevelData.StatesData.HangarStateList.States;

        prevState = airplaneState;
        prevStateRunning = airplaneController.stateRunning;

        includedState = true;
    }
    /// <summary>
    /// Restores the saved states, reapplies that state's confirm point and running flag, and asks
    /// for confirmation again if the restored state is confirmable.
    /// </summary>
    void RevertPrevStates()
    {
        stateIndex = prevStateIndex;
        prevStateIndex = 0;

        states = prevStates;
        prevStates = null;

        airplaneState = prevState;
        prevState = AirplanesManager.AirplaneState.None;
        airplaneController.ChangeACP(states[stateIndex].acp);

        airplaneController.stateRunning = prevStateRunning;

        includedState = false;

        if (states[stateIndex].Confirmable)
        {
            airplaneController.needConfirmation = true;
            airplaneController.DemandStateConfirmation();
        }
    }

    public void MakePuff()
    {
        puffEffect.Emit(1);
    }
    public void MakeDoorPuff()
    {
        doorPuffEffect.Emit(1);
    }

    /// <summary>
    /// Turns toward the takeoff point's rotation at a rate of half of deltaTime per frame; the loop
    /// ends when Unity's approximate quaternion comparison reports the two rotations as equal.
    /// </summary>
    IEnumerator IE_TakeOff()
    {
        while (transform.rotation != runway.takeoffPoint.rotation)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, runway.takeoffPoint.rotation, Time.deltaTime * .5f);
            yield return new WaitForEndOfFrame();
        }
    }

    #endregion


}
