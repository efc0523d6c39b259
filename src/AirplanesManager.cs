/*
 * Manages airplanes for a level from one scene-wide instance. Awake loads the per-size tunables
 * from level data, the flag sprites and the model display names. Start takes the airplane prefabs
 * and places the level's starting airplanes, each in its configured start state. InitAirplane is
 * the shared spawn path. It reuses a despawned airplane of the same model when one exists,
 * otherwise it instantiates a prefab with a new tow. It then fills in cargo, fuel, identity and
 * flag, registers the airplane as active, and can create its UI card.
 */
using System.Collections.Generic;
using UnityEngine;

public class AirplanesManager : MonoBehaviour
{
    public static AirplanesManager instance = null;

    /// <summary>
    /// Per-size tunables for small, medium and large airplanes, copied from level data in
    /// InitAirplaneVariables. DecreaseAirplaneTimes lowers the three times together.
    /// </summary>
    public int airsm_FuelUnits;
    public int airsm_FuelUnitTick;
    public int airsm_Time;
    public int airsm_Reward;
    public int airmd_FuelUnits;
    public int airmd_FuelUnitTick;
    public int airmd_Time;
    public int airmd_Reward;
    public int airlg_FuelUnits;
    public int airlg_FuelUnitTick;
    public int airlg_Time;
    public int airlg_Reward;

    /// <summary>
    /// Small-airplane time as loaded, kept as the reference for the floor in DecreaseAirplaneTimes.
    /// </summary>
    int startAirsm_Time;
    GameObject emptyAirplanesObject;

    /// <summary>
    /// Pool of despawned airplanes. PickAirplane takes from it before falling back to a prefab and
    /// removes what it returns.
    /// </summary>
    public List<Airplane> despawnedAirplanesList = new List<Airplane>();
    /// <summary>
    /// Empty until Start fills it. Before that, PickAirplane returns null for every model.
    /// </summary>
    List<Airplane> airplanePrefabsList = new List<Airplane>();

    public enum AirplaneState { None, Land, Landing, MoveFromRunwayToExit, MoveFromExitToHolding, WaitForGate, MoveFromHoldingToGate, StopEngine, Handle, StartEngine, ReadyForTakeoff, MoveFromGateToStart,
    WaitForTakeoff, MoveFromStartToRunway, Takeoff, PrepareForHangar, MoveToHangar, HangarWork, ReadyForMoveFromHangar, MoveFromHangar, HangarPilotIn, HangarPilotOut, Taxi }
    public enum AirplaneConfirmPoints { None, Land, MoveToHolding, WaitingForGate,  Handle, Hangar, WaitingForTakeOff, TakeOff, Occupation}
    public enum AirplaneSize { Small, Medium, Large };
    public enum AirplaneModel { None, DC3, Ju52, SM73, AS6, Fokker, Spitfire, He111, DC2, B24, Ju88, L049, Ju52German, Christmas, DC3_New, DC3_New_Empty};
    /// <summary>
    /// The states a starting airplane can begin in. Each has its own placement branch in
    /// SpawnStartAirplanes.
    /// </summary>
    public enum AirplaneStartState { MoveFromExitToHolding, WaitForGate, Handle, WaitForTakeoff }

    /// <summary>
    /// Keyed by sprite asset name. GetFlagSprite looks it up by the lowercased country name, so
    /// each flag sprite must carry that name.
    /// </summary>
    private Dictionary<string, Sprite> flagsSprites = new Dictionary<string, Sprite>();
    /// <summary>
    /// InitAirplane indexes this by model, so a model without an entry, such as None, throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<AirplaneModel, string> airplanesModelsDict = new Dictionary<AirplaneModel, string>();

    /// <summary>
    /// Awake reads DataManager.instance, so the DataManager must already be set up when this Awake
    /// runs.
    /// </summary>
    private void Awake()
    {
        InitInstance();
        emptyAirplanesObject = GeneralMethods.CreateEmptyObject("Airplanes");
        LoadFlags();
        InitAirplanesModelsDict();
        UI.Cards.AirplaneCard.canActivateCards = true;
        UI.Cards.AirplaneCard.canDeactivateCard = true;

        InitAirplaneVariables();
    }

    private void Start()
    {
        airplanePrefabsList = DataManager.instance.LevelData.AirplanesData.Airplanes;
        SpawnStartAirplanes();
    }

    public void LoadFlags()
    {
        // Loads every Sprite under a Resources folder named Flags. Dictionary.Add throws on a
        // duplicate name, so this must run only once.
        Object[] sprites = Resources.LoadAll("Flags", typeof(Sprite));
        foreach(Object sprite in sprites)
        {
            flagsSprites.Add(sprite.name, sprite as Sprite);
        }
    }

    public Sprite GetFlagSprite(AirportManager.Country country)
    {
        return flagsSprites[country.ToString().ToLower()];
    }

    /// <summary>
    /// Each model maps to its display name, and several models share a name. Calling this a second
    /// time throws, because Add rejects existing keys.
    /// </summary>
    public void InitAirplanesModelsDict()
    {
        //Base Game
        airplanesModelsDict.Add(AirplaneModel.DC3, "Douglas DC-3");
        airplanesModelsDict.Add(AirplaneModel.Ju52, "Junkers JU-52");
        airplanesModelsDict.Add(AirplaneModel.Ju52German, "Junkers JU-52 German");
        airplanesModelsDict.Add(AirplaneModel.SM73, "Savoia Marchetti SM-73");
        airplanesModelsDict.Add(AirplaneModel.AS6, "Airspeed Envoy AS-6E");
        airplanesModelsDict.Add(AirplaneModel.Fokker, "Avia-Fokker F-IX");
        airplanesModelsDict.Add(AirplaneModel.Spitfire, "Spitfire Mk.XVIE");
        airplanesModelsDict.Add(AirplaneModel.He111, "Heinkel HE-111");
        //Episodes
        airplanesModelsDict.Add(AirplaneModel.DC2, "Douglas DC-2");
        airplanesModelsDict.Add(AirplaneModel.B24, "Consolidated B-24 Liberator");
        airplanesModelsDict.Add(AirplaneModel.Ju88, "Junkers JU-88");
        airplanesModelsDict.Add(AirplaneModel.L049, "Lockheed Constellation L-049");
        //Christmas
        airplanesModelsDict.Add(AirplaneModel.Christmas, "Douglas DC-2");
		//Retro
		airplanesModelsDict.Add(AirplaneModel.DC3_New, "Douglas DC-3");
		airplanesModelsDict.Add(AirplaneModel.DC3_New_Empty, "Douglas DC-3");
	}

    /// <summary>
    /// For each configured start airplane: pick a random setup, spawn it on the first runway with a
    /// card, then place it and set its state according to its start state.
    /// </summary>
    public void SpawnStartAirplanes()
    {
        List<WavesData.ld_StartAirplane> planes = DataManager.instance.LevelData.WavesData.StartAirplanes;

        bool startFuelTicking = true;

        foreach(var plane in planes)
        {
            // Airplanes that start at handling or waiting for takeoff begin without fuel
            // consumption. The flag is recomputed for every entry.
            if (plane.state == AirplaneStartState.Handle || plane.state == AirplaneStartState.WaitForTakeoff)
            {
                startFuelTicking = false;
            }
            else
            {
                startFuelTicking = true;
            }

            // The integer Random.Range excludes its upper bound, so this picks an index from 0 to
            // Count-1. An empty Airplanes list would fail here.
            WavesData.ld_AirplaneSetup _plane = plane.Airplanes[Random.Range(0, plane.Airplanes.Count)];
            Airplane spawnedAirplane = InitAirplane(AirportManager.instance.runways[0], _plane, true, startFuelTicking);

            if (spawnedAirplane)
            {
                // Set before Spawn. CurrentTime is assigned after Spawn, so the configured time
                // overrides whatever Spawn leaves.
                spawnedAirplane.startNormally = false;

                spawnedAirplane.Spawn();

                spawnedAirplane.CurrentTime = plane.airplaneTime;

                switch (plane.state)
                {
                    case AirplaneStartState.MoveFromExitToHolding:

                        // Every start state uses the runway's first exit.
                        spawnedAirplane.runwayExit = spawnedAirplane.runway.runwayExits[0];
                        // The airplane begins at the exit, not on the runway, so the runway is
                        // released.
                        spawnedAirplane.runway.FreeRunway(false);

                        GeneralMethods.SetTransform(spawnedAirplane.tow.gameObject, spawnedAirplane.runwayExit.transform);
                        GeneralMethods.SetTransform(spawnedAirplane.gameObject, spawnedAirplane.runwayExit.transform);

                        spawnedAirplane.IdleSound();
                        spawnedAirplane.avController.animator.SetTrigger("IdleRotor");
                        spawnedAirplane.SearchAndSetState(AirplaneState.MoveFromExitToHolding);


                        break;
                    case AirplaneStartState.WaitForGate:

                        spawnedAirplane.runwayExit = spawnedAirplane.runway.runwayExits[0];

                        // The tow, not the airplane, joins the holding point's queue, and the
                        // holding point is marked occupied.
                        if (spawnedAirplane.runwayExit.holdingPoint.waypoint)
                        {
                            spawnedAirplane.runwayExit.holdingPoint.waypoint.queueList.Add(spawnedAirplane.tow.gameObject);
                        }

                        GeneralMethods.SetTransform(spawnedAirplane.tow.gameObject, spawnedAirplane.runwayExit.holdingPoint.transform);
                        GeneralMethods.SetTransform(spawnedAirplane.gameObject, spawnedAirplane.runwayExit.holdingPoint.transform);
                        spawnedAirplane.runwayExit.holdingPoint.isFree = false;

                        spawnedAirplane.IdleSound();
                        spawnedAirplane.avController.animator.SetTrigger("IdleRotor");
                        spawnedAirplane.SearchAndSetState(AirplaneState.WaitForGate);

                        break;
                    case AirplaneStartState.Handle:

                        spawnedAirplane.runwayExit = spawnedAirplane.runway.runwayExits[0];

                        // The gate is marked occupied. Tow and airplane start at the gate plus
                        // TowDistance, and the airplane is then shifted by TowDistance again and
                        // turned 180 degrees. Example: a TowDistance of (0,0,2) puts the tow at
                        // gate+(0,0,2) and the airplane at gate+(0,0,4), facing the other way.
                        spawnedAirplane.gate = AirportManager.instance.GetGateByID(plane.gateID);
                        spawnedAirplane.gate.isFree = false;

                        spawnedAirplane.tow.transform.SetPositionAndRotation(spawnedAirplane.gate.transform.position + spawnedAirplane.TowDistance(), spawnedAirplane.gate.transform.rotation);
                        spawnedAirplane.transform.SetPositionAndRotation(spawnedAirplane.gate.transform.position + spawnedAirplane.TowDistance(), spawnedAirplane.gate.transform.rotation);

                        spawnedAirplane.transform.position += spawnedAirplane.TowDistance();
                        spawnedAirplane.transform.rotation *= Quaternion.Euler(0, 180, 0);

                        spawnedAirplane.avController.animator.SetTrigger("Idle");
                        spawnedAirplane.tow.agentController.SetAgentAreaMask("Takeoff");
                        spawnedAirplane.SearchAndSetState(AirplaneState.Handle);

                        break;
                    case AirplaneStartState.WaitForTakeoff:

                        spawnedAirplane.runwayExit = spawnedAirplane.runway.runwayExits[0];

                        // Starts with a full tank and handling marked done, placed at the runway
                        // start point.
                        spawnedAirplane.currentFuel = spawnedAirplane.fuelTank;

                        spawnedAirplane.SetHandlingDone();

                        GeneralMethods.SetTransform(spawnedAirplane.tow.gameObject, spawnedAirplane.runway.startPoint.transform);
                        GeneralMethods.SetTransform(spawnedAirplane.gameObject, spawnedAirplane.runway.startPoint.transform);

                        spawnedAirplane.IdleSound();
                        spawnedAirplane.avController.animator.SetTrigger("IdleTakeOff");
                        spawnedAirplane.tow.agentController.SetAgentAreaMask("Takeoff");
                        spawnedAirplane.SearchAndSetState(AirplaneState.WaitForTakeoff);

                        break;
                }

            }

        }
    }

    /// <summary>
    /// Applies the speed to the tow of every airplane in the active list.
    /// </summary>
    public void SetNewAirplanesSpeed(float airplanesSpeed)
    {
        foreach (var airplane in AirportManager.instance.ActiveAirplanesList)
        {
            airplane.tow.SetNewSpeed(airplanesSpeed);
        }
    }

    /// <summary>
    /// Returns the spawned airplane, or null when no pooled airplane or prefab matches the model.
    /// </summary>
    public Airplane InitAirplane(Runway runway, WavesData.ld_AirplaneSetup airplaneSetup, bool initPlaneCard, bool startFuelTicking = true)
    {
        int index = -1;
        Airplane airplane = PickAirplane(airplaneSetup.Model, out index);
        if (airplane != null)
        {
            // A picked prefab still has newAirplane set. It is cloned under a new parent at the
            // runway spawner, and the flag is cleared on the clone, so the clone is treated as
            // reusable after it despawns.
            if (airplane.newAirplane)
            {

                var newAirplaneWithTowGameObject = GeneralMethods.CreateEmptyObject(airplaneSetup.Model.ToString() + " + Tow", runway.airplaneSpawner.transform.position, runway.airplaneSpawner.transform.rotation);
                newAirplaneWithTowGameObject.transform.parent = emptyAirplanesObject.transform;
                airplane = Instantiate(airplane, newAirplaneWithTowGameObject.transform.position, newAirplaneWithTowGameObject.transform.rotation, newAirplaneWithTowGameObject.transform);
                airplane.name = "Airplane";
                airplane.newAirplane = false;
                airplane.rigidBody.isKinematic = false;

                // The tow is created under the same parent, moved to the airplane's tow spawn
                // point and given the tower's current airplane speed.
                InitTow(airplane, newAirplaneWithTowGameObject.transform);

                airplane.tow.transform.position = airplane.towSpawnPoint.position;
                airplane.tow.SetNewSpeed(AirportManager.instance.tower.airplanesSpeed);
            }
            else
            {
                // A pooled airplane keeps its existing tow and is only moved to the spawner and
                // reactivated.
                GeneralMethods.SetTransform(airplane.gameObject, runway.airplaneSpawner.transform);
                airplane.gameObject.SetActive(true);
            }


            // Without a material in the setup, the airplane keeps the material it already has,
            // which for a pooled airplane may be one set earlier.
            if (airplaneSetup.Material != null)
            {
                airplane.AssignMaterial(airplaneSetup.Material);
            }

            airplane.AssignCallSign(airplaneSetup.CallSign);
            airplane.tow.ConnectTow(airplane);
            airplane.runway = runway;
            airplane.GeneratePassengersAndBaggage(false);
            airplane.GeneratePassengersAndBaggage(true);
            airplane.currentPilotsAndStewards = airplane.pilotsCount + airplane.stewardsCount;
            // Starting fuel lies between half and two thirds of the tank. Example: a tank of 90
            // gives a value from 45 up to 60.
            airplane.currentFuel = Random.Range(airplane.fuelTank / 2, (airplane.fuelTank / 3) * 2);

            AirportManager.instance.ActiveAirplanesList.Add(airplane);

            airplane.Airport = airplaneSetup.Airport;
            airplane.Airlines = airplaneSetup.Airlines;
            airplane.AirplaneName = airplanesModelsDict[airplane.airplaneModel];

            // Only when requested, so SpawnStartAirplanes can leave fuel consumption off for its
            // later states.
            if(startFuelTicking)
            {
                airplane.airplaneController.StartFuelCoroutine(true);
            }
            
            airplane.flag = GetFlagSprite(airplaneSetup.Country);

            // The card is created from the wrapper's prefab and linked to the airplane both ways.
            // On level 1 the tutorial hints are attached to this airplane and its card.
            if (initPlaneCard)
            {
                var card = (UI.Cards.AirplaneCard)Instantiate(UI.Canvas.GameUI.GameUICanvas.instance.cardsWrapper.airplaneCardsWrapper.cardPrefab, UI.Canvas.GameUI.GameUICanvas.instance.cardsWrapper.airplaneCardsWrapper.transform);
                card.airplane = airplane;
                airplane.AirplaneCard = card;
                UI.Canvas.GameUI.GameUICanvas.instance.cardsWrapper.airplaneCardsWrapper.AddCardToList(card);

                if (GameManager.instance.IsLevel(1)) 
                {
                    Tutorial.instance.airplane = airplane;
                    Tutorial.instance.parentHint(Tutorial.tutorialState.choosePlane, airplane.transform);
                    Tutorial.instance.parentHint(Tutorial.tutorialState.pressPlaneCard, card.transform);
                }
            }
            return airplane;
        }
        else
        {
            Debug.LogError("No airplane has been picked");
            return null;
        }
    }

    /// <summary>
    /// The tow faces the parent's rotation turned 180 degrees about the vertical axis, is set to
    /// tow an airplane, is initialised, and is then stored on the airplane.
    /// </summary>
    public void InitTow(Airplane airplane, Transform parent)
    {
        Tow tow = Instantiate(DataManager.instance.LevelData.GlobalData.towPrefab, parent.position, Quaternion.Euler(parent.rotation.eulerAngles + new Vector3(0, 180, 0)), parent);
        tow.towingObject = Tow.TowingObject.Airplane;
        tow.Init();
        airplane.tow = tow;
    }

    /// <summary>
    /// Applies only if the small-airplane time stays at or above half its starting value, and all
    /// three sizes drop by the same amount. Example: start 60, current 40: value 10 gives 30 ≥ 30,
    /// so it applies. A further 10 would give 20 &lt; 30 and is skipped. The half uses integer
    /// division, so a start of 61 gives 30.
    /// </summary>
    public void DecreaseAirplaneTimes(int value)
    {
        if(airsm_Time - value >= startAirsm_Time / 2)
        {
            airsm_Time -= value;
            airmd_Time -= value;
            airlg_Time -= value;
        }
    }

    /// <summary>
    /// The first instance becomes the shared one. A later duplicate destroys its own game object.
    /// </summary>
    private void InitInstance()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Returns null whenever the prefab list is empty, even if the pool holds airplanes. A pooled
    /// airplane is removed from the pool, and index stays -1 for it.
    /// </summary>
    public Airplane PickAirplane(AirplaneModel model, out int index)
    {
		index = -1;
        if (airplanePrefabsList.Count > 0)
        {
            Airplane despawnedAirplane = SearchDespawnedAirplane(model);
            if (despawnedAirplane != null)
            {
                despawnedAirplanesList.Remove(despawnedAirplane);
                return despawnedAirplane;
            }

            return SearchPrefabAirplane(model, out index);
        }

        return null;
    }

    /// <summary>
    /// Returns the first pooled airplane of the model, in pool order.
    /// </summary>
    private Airplane SearchDespawnedAirplane(AirplaneModel model)
    {
        if (despawnedAirplanesList.Count > 0)
        {
            foreach (Airplane airplane in despawnedAirplanesList)
            {
                if (airplane.airplaneModel == model)
                {
                    return airplane;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Linear search for the model's prefab. On a match, index is its position. With no match it
    /// ends equal to Count and null is returned, and an empty list leaves it at -1.
    /// </summary>
    private Airplane SearchPrefabAirplane(AirplaneModel model, out int index)
    {
		index = -1;

        if (airplanePrefabsList.Count > 0)
        {
            index = 0;

            while (index < airplanePrefabsList.Count)
            {
                if (airplanePrefabsList[index].airplaneModel == model)
                {
                    return airplanePrefabsList[index];
                }
                index++;
            }
        }

        return null;
    }


    void InitAirplaneVariables()
    {
	    airsm_FuelUnits =	DataManager.instance.LevelData.VariablesData.airsm_FuelUnits;
	    airsm_FuelUnitTick =	DataManager.instance.LevelData.VariablesData.airsm_FuelUnitTick;
	    airsm_Time =	DataManager.instance.LevelData.VariablesData.airsm_Time;
	    airsm_Reward =	DataManager.instance.LevelData.VariablesData.airsm_Reward;
	    airmd_FuelUnits =	DataManager.instance.LevelData.VariablesData.airmd_FuelUnits;
	    airmd_FuelUnitTick =	DataManager.instance.LevelData.VariablesData.airmd_FuelUnitTick;
	    airmd_Time =	DataManager.instance.LevelData.VariablesData.airmd_Time;
	    airmd_Reward =	DataManager.instance.LevelData.VariablesData.airmd_Reward;
	    airlg_FuelUnits =	DataManager.instance.LevelData.VariablesData.airlg_FuelUnits;
	    airlg_FuelUnitTick =	DataManager.instance.LevelData.VariablesData.airlg_FuelUnitTick;
	    airlg_Time =	DataManager.instance.LevelData.VariablesData.airlg_Time;
	    airlg_Reward =	DataManager.instance.LevelData.VariablesData.airlg_Reward;

        // Captured after loading, so the floor in DecreaseAirplaneTimes is based on the level's
        // own value.
        startAirsm_Time = airsm_Time;
    }
}
