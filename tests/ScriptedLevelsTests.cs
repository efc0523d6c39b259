/*
 * Runs the scripted levels in the GameLoop harness: levels 4, 6 and 9, survival (-1), free play
 * (-2) and the tutorial on level 1. Each level's scene objects are built by hand; the tests then
 * drive airplanes, vehicles and UI by calling their methods and advancing simulated time. Scripted
 * and Script04 add the camera, walker managers and the LevelScripting component that
 * ScriptingManager points at. SidePanels, Vehicle, Fleet and FleetPlaces build the airplane side
 * panel and a one-of-each vehicle fleet for the tutorial. Level.Load runs the callback that adds
 * these pieces, so variables set there are ready when it returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SyvoTra;
using UI.Modals;
using UI.SidePanel;
using UI.SidePanel.AirplaneSidePanel;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Start = AirplanesManager.AirplaneStartState;
using S = AirplanesManager.AirplaneState;
using T = Tutorial.tutorialState;

public class ScriptedLevelsTests
{
    // The pieces a scripted level's scene adds: camera, walkers, the script on the ScriptingManager's object.
    static T Scripted<T>() where T : LevelScripting
    {
        // A main camera 30 units above the field looking straight down, with touch and follower
        // components.
        CamerasTests.MainCamera(new Vector3(0, 30, 0), new Vector3(90, 0, 0), typeof(MobileTouchCamera), typeof(CameraTargetFollower));
        Level.Add<VehiclesManager>("VehiclesManager").enabled = false; // no vehicles: the walkers only look at its lists
        Level.Add<CharactersManager>("CharactersManager");
        // The ScriptingManager goes on the script's own object and is pointed at it.
        var script = Level.Add<T>("Scripting");
        script.gameObject.AddComponent<ScriptingManager>().levelScripting = script;
        return script;
    }

    // Levels 4, 6 and 9: the special airplane lands, taxis to the exit and waits there for the script's clip.
    static ScriptingLevel04 Script04()
    {
        var s = Scripted<ScriptingLevel04>();
        // The tests later find this playlist in AudioManager.Playlist once the script takes over
        // the music.
        s.playlist = new[] { AudioClip.Create("Finale", 60) };
        s.light = Level.Add<Light>("Sun");
        s.flagsPuff = Level.Add<ParticleSystem>("Flags Puff");
        // The occupation bar starts hidden; StartStage1 shows it, and the Progress image's fill
        // follows the timer.
        s.occupWrapper = Level.Go("Occupation", Level.Canvas.transform);
        s.occupWrapper.SetActive(false);
        s.occupProgress = Level.UI<Image>("Progress", s.occupWrapper.transform);
        // The tow's stop point and the square the characters head for; level 6 moves the square
        // nearer.
        s.stopPoint = Level.Go("Stop", null).transform;
        s.stopPoint.position = new Vector3(6, 0, 52);
        s.charactersPoint = Level.Go("Square", null).transform;
        s.charactersPoint.position = new Vector3(10, 0, 70);
        s.flagMaterial = new Material("Flag");
        s.flags = new Renderer[] { Level.Add<MeshRenderer>("Flag 1"), Level.Add<MeshRenderer>("Flag 2") };
        s.ChristmasTree = Level.Go("Tree", null);
        s.ChristmasTree.SetActive(false);
        // OK-X is the special airplane. Its state list runs landing, move from runway to exit,
        // then an empty state at index 2, after which the tests call the script's
        // MoveFromExitToHP.
        s.airplaneSetup = Level.Plane("OK-X");
        s.airplaneStateList = Level.Add<StateList>("Special States");
        s.airplaneStateList.States = new List<StatesData.StateWrapper>();
        // Each state is a component on the list's object, added in order; that order is the
        // airplane's state index.
        foreach (var state in new System.Type[] { typeof(d_APS_Landing), typeof(d_APS_MoveFromRunwayToExit), typeof(d_APS_Empty) })
            s.airplaneStateList.States.Add(new StatesData.StateWrapper { AirplaneState = (AirplaneStateBase)s.airplaneStateList.gameObject.AddComponent(state) });
        return s;
    }

    /// <summary>
    /// Steps 0.1-second frames until done holds or the simulated seconds run out, then asserts
    /// done, so a timeout fails here. The default 60 s allows up to 600 frames.
    /// </summary>
    static void Until(System.Func<bool> done, float seconds = 60)
    {
        for (float t = 0; t < seconds && !done(); t += 0.1f) GameLoop.Frame(0.1f);
        Assert.True(done());
    }

    [Theory, InlineData(4), InlineData(9)]
    public void LastAirplaneLeavingBringsTheSpecialAirplaneWhoseCrewEndsTheLevel(int level)
    {
        GameLoop.Reset();
        Random.InitState(1); // walkers' speeds and gaps repeat: a crowd at one arrival point may jostle there for long
        var data = Level.NewData();
        data.AddStart(Start.WaitForTakeoff, "OK-D");
        data.CharactersData.Pilots.Add(WalkersTests.Walker("Pilot", new Material("Cap")));
        data.CharactersData.Elves.Add(WalkersTests.Walker("Elf", new Material("Green")));
        ScriptingLevel04 s = null;
        // The callback runs during the load, so s is set when Load returns.
        Level.Load(data, level, () => s = Script04());

        // A modal is opened first to show the script closing it when the last airplane takes off.
        // At that point the script stops airplane actions, switches to its playlist and stops
        // spawning, and the vehicles button then opens nothing.
        Assert.True(GameLoop.Press("vehiclesButton"));
        Assert.NotNull(Modal.activeModal);
        var d = LevelTests.Plane("OK-D");
        LevelTests.TakeOff(d);
        Assert.True(s.stopAllAirplaneActions);
        Assert.Same(s.playlist, AudioManager.instance.Playlist);
        Assert.False(WavesManager.instance.canSpawnAirplane);
        Assert.Null(Modal.activeModal);
        Assert.True(GameLoop.Press("vehiclesButton"));
        Assert.Null(Modal.activeModal);

        // Within 5 s OK-D is gone and OK-X is the only active airplane, in Landing with the
        // script's state list.
        Until(() => AirportManager.instance.ActiveAirplanesList.Count == 1 && LevelTests.Plane("OK-X") != null, 5);
        // Assert.False on a Unity object passes once it is destroyed, through UnityEngine.Object's
        // bool conversion.
        Assert.False(d);
        var x = LevelTests.Plane("OK-X");
        Assert.Equal((S.Landing, s.airplaneStateList.States), (x.AirplaneState, x.states));
        GameLoop.Seconds(2);
        // Ends the landing so the airplane takes its next state; waiting for index 2 waits for the
        // empty state.
        x.avController.NextAirplaneState();
        Until(() => x.stateIndex == 2);
        // The script then tows the airplane to stopPoint, counted as arrived within 1 unit.
        s.MoveFromExitToHP();
        Until(() => Vector3.Distance(x.tow.transform.position, s.stopPoint.position) < 1);
        x.door.transform.localPosition = new Vector3(3.5f, 0, 0); // the door is off the airplane's obstacle centre, as on a model
        // PersonsOut sends the crew out: 7 walkers on level 9, 2 otherwise. Each ends within 0.5
        // units of the arrivals point and inactive.
        s.PersonsOut();
        GameLoop.Seconds(1);
        var crew = CharactersManager.instance.pilotsList;
        Until(() => crew.Count == (level == 9 ? 7 : 2) && crew.TrueForAll(c => !c.gameObject.activeSelf));
        Assert.All(crew, c => Assert.True(Vector3.Distance(c.transform.position, AirportManager.instance.terminal.arrivalsPoint.transform.position) < 0.5f));
        // The win comes only after the crew is gone, within another 10 s. It disables input and
        // applies each level's dressing: the tree on 9, the flag material and a non-white light on
        // 4.
        Assert.False(GameManager.instance.GameWonBool);

        Until(() => GameManager.instance.GameWonBool, 10);
        Assert.False(InputManager.instance.enabled);
        Assert.Equal("Level completed!", Level.Menus.endLevelModal.resultText.text);
        Assert.Equal(level == 9, s.ChristmasTree.activeSelf);
        Assert.All(s.flags, f => Assert.Equal(level == 4, f.material == s.flagMaterial));
        Assert.Equal(level == 4, !s.light.color.Equals(Color.white));
    }

    // The occupation timer (stage 1, started by the level's intro clip) running out starts stage 2 too: airplanes
    // not in handling go while one still takes off, and the waves stop.
    [Fact]
    public void TimerRunningOutSendsAwayAirplanesNotInHandlingAndStopsTheWaves()
    {
        GameLoop.Reset();
        var data = Level.NewData();
        data.AddStart(Start.MoveFromExitToHolding, "OK-A");
        data.AddStart(Start.WaitForGate, "OK-B");
        data.AddStart(Start.Handle, "OK-C");
        data.AddStart(Start.WaitForTakeoff, "OK-D");
        data.AddWave(120, "OK-E");
        ScriptingLevel04 s = null;
        Level.Load(data, 4, () => { s = Script04(); s.timerSeconds = 100; });

        // After 10.5 s the bar is at 0.9. The repeat StartStage1 leaves the countdown running,
        // since the fill is still 0.9 right after it.
        s.StartStage1();
        GameLoop.Seconds(10.5f);
        s.StartStage1();
        Assert.True(s.occupWrapper.activeSelf);
        Assert.Equal(0.9f, s.occupProgress.fillAmount, 3);
        var (a, b, c, d) = (LevelTests.Plane("OK-A"), LevelTests.Plane("OK-B"), LevelTests.Plane("OK-C"), LevelTests.Plane("OK-D"));
        // OK-D is confirmed for take-off so it is still taking off when the timer reaches zero
        // (fill 0) and stage 2 stops airplane actions.
        d.airplaneController.ConfirmState();
        Until(() => d.AirplaneState == S.Takeoff, 100);
        Until(() => s.stopAllAirplaneActions, 100);
        Assert.Equal(0f, s.occupProgress.fillAmount);
        d.avController.NextAirplaneState(); // its take-off clip ends while the others are sent away
        Until(() => LevelTests.Plane("OK-X") != null, 10);
        // Once OK-X appears, OK-A, OK-B and OK-D are destroyed. Only OK-C, in handling, stays
        // beside OK-X, and two airplane cards remain.
        Assert.False(a || b || d);
        Assert.Equal(new[] { c }, AirportManager.instance.ActiveAirplanesList.FindAll(p => p != LevelTests.Plane("OK-X")));
        Assert.Equal(2, UI.Canvas.GameUI.GameUICanvas.instance.cardsWrapper.airplaneCardsWrapper.airplaneCardsList.Count);
        // The waves have stopped, so OK-E's wave does not bring it in.
        GameLoop.Seconds(30, 0.1f);
        Assert.Null(LevelTests.Plane("OK-E"));
    }

    [Fact]
    public void Level6PassengersWaveFromTheTerminalAndServingItsAirplanesStartsStage2()
    {
        GameLoop.Reset();
        Random.InitState(1);
        var data = Level.NewData();
        // The level's first airplane data and the start wave entry get the same model. The wave
        // entry is read, changed and stored back into the array.
        data.AirplanesData.Airplanes[0].airplaneModel = AirplanesManager.AirplaneModel.Spitfire;
        data.AddStart(Start.Handle, "OK-S");
        var setup = data.WavesData.StartAirplanes[0].Airplanes[0];
        setup.Model = AirplanesManager.AirplaneModel.Spitfire;
        data.WavesData.StartAirplanes[0].Airplanes[0] = setup;
        data.CharactersData.Passengers.Add(WalkersTests.Walker("Passenger", new Material("Coat")));
        data.CharactersData.maleCompareAnimator = new RuntimeAnimatorController();
        var waving = data.CharactersData.wavingFemaleAnimator = new RuntimeAnimatorController();
        ScriptingLevel04 s = null;
        // One airplane to serve, and the square moved closer to the terminal.
        Level.Load(data, 6, () => { s = Script04(); s.airplanesCount = 1; s.charactersPoint.position = new Vector3(3, 0, 63); });
        s.airplaneSetup.Model = AirplanesManager.AirplaneModel.Spitfire;

        var terminal = AirportManager.instance.terminal;
        var walkers = CharactersManager.instance.passengersList;
        GameLoop.Seconds(2.1f);
        // After 2.1 s, five passengers are out and the terminal shows 15 current and 15 reserved
        // incoming.
        Assert.Equal((5, 15, 15), (walkers.Count, terminal.CurrentIncomingCapacity, terminal.ReservedIncomingCapacity));
        var spitfire = LevelTests.Plane("OK-S");
        // Activating the card and marking the people out serves the level's only airplane. The
        // script then stops airplane actions, money reads 1100, the card is destroyed, and no
        // airplane is left active.
        spitfire.AirplaneCard.ActivateCard();
        spitfire.airplaneController.isPersonsOut = true; // the stairs have brought its people out
        Assert.Equal((true, 1100, false), (s.stopAllAirplaneActions, GameManager.instance.Money, spitfire.AirplaneCard));
        Assert.Null(Airplane.ActiveAirplane);
        Until(() => LevelTests.Plane("OK-X") != null, 5);
        Assert.Same(s.playlist, AudioManager.instance.Playlist);

        // Twenty more seconds bring 20 walkers and an empty terminal, all walkers active, and at
        // least one stopped with the waving animator.
        GameLoop.Seconds(20, 0.1f);
        Assert.Equal((20, 0), (walkers.Count, terminal.CurrentIncomingCapacity));
        Assert.All(walkers, w => Assert.True(w.gameObject.activeSelf));
        Assert.Contains(walkers, w => w.direction == _CharacterController.Direction.None && w.animator.runtimeAnimatorController == waving); // arrived, waving
    }

    [Fact]
    public void SurvivalFillsAnIconForEachAirplaneWhoseRewardRunsOutAndTheLastEndsTheLevel()
    {
        GameLoop.Reset();
        var data = Level.NewData();
        data.VariablesData.airsm_Time = 5;
        data.VariablesData.airplaneAfterTimeConst = 5; // the reward of 100 drops by 50 a second once the time is out
        data.AddStart(Start.WaitForTakeoff, "OK-D");
        data.AddWave(1, "OK-E");
        data.AddWave(3, "OK-F");
        var icon = GameLoop.Asset(() => Level.UI<Image>("Airplane Icon", null));
        // A limit of 2 gives two icons. Each turns red when an airplane's reward reaches 0, and
        // the second ends the game.
        Level.Load(data, -1, () => { var s = Scripted<ScriptingLevelS01>(); s.airplaneLimit = 2; s.airplaneIcon = icon; });
        // The error clip is set after the load so its name can be checked when an icon fills.
        AudioManager.instance.errorSound = AudioClip.Create("Error", 1);

        var bar = Level.Bar;
        // Survival shows the airplane count and hides the stars and the airplane wrapper.
        Assert.Equal((true, false, false, false), (bar.airplanesCountWrapper.gameObject.activeSelf, bar.starsBG.gameObject.activeSelf,
            bar.starsProgress.gameObject.activeSelf, bar.airplanesWrapper.gameObject.activeSelf));
        Assert.Equal("0x", bar.airplanesCountText.text);
        var icons = bar.airplaneIconsWrapper.GetComponentsInChildren<Image>();
        Assert.Equal(2, icons.Length);
        LevelTests.TakeOff(LevelTests.Plane("OK-D"));
        Until(() => bar.airplanesCountText.text == "1x", 5);
        Assert.NotNull(LevelTests.Plane("OK-E"));
        Assert.False(GameManager.instance.GameOverBool || GameManager.instance.GameWonBool);

        // OK-E arrives at 1 s. After its 5 s run out, a reward of 100 falling by 50 a second hits
        // 0 about 2 s later. That fills the first icon and plays Error without ending the game.
        Until(() => icons[0].color.Equals(Color.red), 8);
        Assert.Equal(("Error", 0, false), (AudioManager.instance.sfxAudioSource.clip.name, LevelTests.Plane("OK-E").Reward, GameManager.instance.GameOverBool));
        Assert.False(icons[1].color.Equals(Color.red));
        // OK-F's reward running out fills the second icon and ends the game as over, with 1
        // airplane saved for level -1.
        Until(() => GameManager.instance.GameOverBool, 8);
        Assert.True(icons[1].color.Equals(Color.red));
        var modal = Level.Menus.endLevelModal;
        Assert.Equal(("Game over", "1x", true), (modal.resultText.text, modal.airplanesText.text, modal.airplanesWrapper.gameObject.activeSelf));
        Assert.Equal(1, globalUIManager.instance.saveData.levels[-1].AirplanesCount);
    }

    [Fact]
    public void FreePlayHidesStarsAndCountersNeverEndsByCountAndRestartSavesTheMoney()
    {
        GameLoop.Reset();
        var data = Level.NewData();
        data.AddStart(Start.WaitForTakeoff, "OK-D");
        Level.Load(data, -2, () => Scripted<ScriptingLevelS02>());

        var bar = Level.Bar;
        // Free play hides all four counters.
        Assert.False(bar.starsBG.gameObject.activeSelf || bar.starsProgress.gameObject.activeSelf || bar.airplanesWrapper.gameObject.activeSelf
            || bar.airplanesCountWrapper.gameObject.activeSelf);
        LevelTests.TakeOff(LevelTests.Plane("OK-D"));
        GameLoop.Seconds(2);
        // With no airplanes left, neither over nor won is set, so free play does not end by count.
        Assert.Empty(AirportManager.instance.ActiveAirplanesList);
        Assert.False(GameManager.instance.GameOverBool || GameManager.instance.GameWonBool);

        // Restart saves score 1100 and count 1 under -2 before reloading. Afterwards, money is
        // back to 1000 and time scale is 1.
        Level.Menus.menuModal.Restart();
        var saved = globalUIManager.instance.saveData.levels[-2];
        Assert.Equal((1100, 1), (saved.Score, saved.AirplanesCount));
        GameLoop.Seconds(2);
        Assert.Equal((1000, 1f), (GameManager.instance.Money, Time.timeScale));
    }

    /// <summary>
    /// Writes a field by name through reflection, public or not, to wire the references the panel
    /// classes keep in private fields.
    /// </summary>
    static void Set(object o, string field, object value) =>
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy).SetValue(o, value);

    /// <summary>
    /// One action-strip button with a CanvasGroup, Icon and Overlay images, and the vehicle type it
    /// is tied to; the default is the enum's zero value.
    /// </summary>
    static T StripButton<T>(VehiclesManager.VehicleType type = default) where T : AirplaneActionStripButton
    {
        var b = ((Button)Level.Make(typeof(Button), typeof(T).Name, null)).gameObject;
        b.AddComponent<CanvasGroup>();
        Level.UI<Image>("Icon", b.transform);
        Level.UI<Image>("Overlay", b.transform);
        var button = b.AddComponent<T>();
        button.vehicleType = type;
        return button;
    }

    // The side panels' prefab with the airplane panel: action strip (people out, baggage out, fuel, baggage in, people in) and option picker.
    static SidePanelWrapper SidePanels() => GameLoop.Asset(() =>
    {
        var wrapper = Level.UI<SidePanelWrapper>("Side Panels", null);
        var panel = Level.UI<AirplaneSidePanel>("Airplane Panel", wrapper.transform);
        var strip = Level.Wire(Level.UI<AirplaneActionStrip>("Action Strip", panel.transform));
        Level.UI<HorizontalLayoutGroup>("Buttons", strip.transform);
        // Order matters: the tutorial clicks btnsList[0] for people out and [4] for people in.
        strip.btnsList.AddRange(new sp_actionStripButton[] { StripButton<PersonsOutActionStripButton>(VehiclesManager.VehicleType.Stairs),
            StripButton<BaggageOutActionStripButton>(VehiclesManager.VehicleType.Baggage), StripButton<FuelActionStripButton>(),
            StripButton<BaggageInActionStripButton>(VehiclesManager.VehicleType.Baggage), StripButton<PersonsInActionStripButton>(VehiclesManager.VehicleType.Stairs) });
        Set(strip, "_hangarButton", StripButton<HangarActoinStripButton>());
        Set(strip, "_hangarButtonWrapper", strip.transform);
        var picker = Level.UI<AirplaneOptionPicker>("Option Picker", panel.transform);
        Level.UI<HorizontalLayoutGroup>("Options", picker.transform);
        // Three picker buttons, each with one star image.
        Set(picker, "btnsList", new List<sp_optionPickerButton> { Option(), Option(), Option() });
        Set(panel, "_actionStrip", strip);
        Set(panel, "_optionPicker", picker);
        Level.Wire(panel);
        return wrapper;
    });

    static AirplaneOptionPickerButton Option()
    {
        var o = Level.Wire(Level.UI<AirplaneOptionPickerButton>("Option", null));
        Set(o, "_stars", new List<Image> { Level.UI<Image>("Star", o.transform) });
        return o;
    }

    /// <summary>
    /// A vehicle asset of type T with a collider, path follower, audio source, an animated model
    /// with its audio-visual controller, puff, mesh and selection ring. The fuel and bus types also
    /// get their start sounds, and fuel gets its staff.
    /// </summary>
    static T Vehicle<T>(string name) where T : VehicleController => GameLoop.Asset(() =>
    {
        var go = new GameObject(name, typeof(BoxCollider), typeof(PathFollower), typeof(AudioSource));
        var model = Level.Go("Model", go.transform, typeof(Animator), typeof(VehicleAudioVisualController));
        var v = go.AddComponent<T>();
        v.puffEffect = Level.Add<ParticleSystem>("Puff", go.transform);
        v.meshRenderer = model.AddComponent<MeshRenderer>();
        v.highliter = Level.Add<SelectRing>("Ring", go.transform);
        v.highliter.spriteRenderer = v.highliter.gameObject.AddComponent<SpriteRenderer>();
        v.animModel = model;
        v.idleSound = v.moveSound = AudioClip.Create("Motor", 2);
        if (v is FuelVehicle f) { f.staffs = Level.Go("Staff", go.transform, typeof(Animator)); f.startSound = f.stopSound = v.idleSound; }
        if (v is BusController b) b.startSound = v.idleSound;
        return v;
    });

    // One vehicle of each kind, made by VehiclesManager from the level data (Fleet) at its start points (FleetPlaces).
    static void Fleet(LevelData data)
    {
        var (v, u) = (data.VariablesData, data.UpgradesData);
        // One of each vehicle, with single upgrade steps: speed 1, fuel capacity 100 and bus
        // capacity 10.
        v.fuelVehicleMaxAmount = v.stairVehicleMaxAmount = v.baggageVehicleMaxAmount = v.busVehicleMaxAmount = 1;
        u.stairUpgrades = u.baggageUpgrades = new[] { new ld_VehicleUpgrade { movementSpeed = 1 } };
        u.fuelUpgrades = new[] { new ld_FuelUpgrade { movementSpeed = 1, capacity = 100 } };
        u.busUpgrades = new[] { new ld_BusUpgrade { capacity = 10 } };
        data.VehiclesData.Stairs.Add(new VehiclesData.ld_VehiclePrefab { Vehicle = Vehicle<StairVehicle>("Stairs") });
        data.VehiclesData.Baggages.Add(new VehiclesData.ld_VehiclePrefab { Vehicle = Vehicle<BaggageVehicle>("Baggage") });
        data.VehiclesData.Fuels.Add(new VehiclesData.ld_VehiclePrefab { Vehicle = Vehicle<FuelVehicle>("Fuel") });
        data.VehiclesData.Bus = Vehicle<BusController>("Bus");
        data.VehiclesData.busAnimators = new[] { new RuntimeAnimatorController() };
    }

    static void FleetPlaces()
    {
        // Start points sit on an apron at (-30, 0, 60). The refuel points and the airport's fuel
        // mid points are the apron itself.
        var apron = Level.Go("Apron", null).transform;
        apron.position = new Vector3(-30, 0, 60);
        var vm = Level.Add<VehiclesManager>("VehiclesManager");
        vm.stairStartLocations = new[] { Level.Point("Stairs Start", apron) };
        vm.baggageStartLocations = new[] { Level.Point("Baggage Start", apron) };
        vm.fuelStartLocations = new[] { Level.Point("Fuel Start", apron) };
        vm.fuelRefuelPointIn = vm.fuelRefuelPointOut = apron;
        var airport = Object.FindObjectOfType<AirportManager>();
        airport.fuelMidPoint = airport.fuelRefuelMidPoint = apron;
    }

    /// <summary>
    /// A component of type T at a point, inside a 4-unit trigger box; the tutorial's two boxes lie
    /// on the airplane's route.
    /// </summary>
    static T Trigger<T>(Vector3 at) where T : MonoBehaviour
    {
        var t = Level.Add<T>(typeof(T).Name);
        t.transform.position = at;
        var box = t.gameObject.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(4, 4, 4);
        return t;
    }

    [Fact]
    public void TutorialHintFollowsThePlayersStepsAndTheTriggerVolumes()
    {
        GameLoop.Reset();
        var data = Level.NewData();
        Fleet(data);
        data.AddWave(1, "OK-T");
        Tutorial t = null;
        Level.Load(data, 1, () =>
        {
            // Replaces the canvas's side panel entry with the hand-built one so the tutorial
            // reaches its strip and picker.
            Level.Canvas.ToInstantiate[Level.Canvas.ToInstantiate.FindIndex(c => c is SidePanelWrapper)] = SidePanels();
            CamerasTests.MainCamera(new Vector3(0, 30, 0), new Vector3(90, 0, 0), typeof(MobileTouchCamera), typeof(CameraTargetFollower));
            Level.Add<EventSystem>("EventSystem");
            Level.Add<CharactersManager>("CharactersManager");
            FleetPlaces();
            t = Level.Add<Tutorial>("Tutorial");
            t.gate = Level.Gate.GetComponentInChildren<SpriteRenderer>();
            // One hidden hint per tutorialState value, named after it; Shows compares the active
            // hints by these names.
            t.hints = new Hint[System.Enum.GetValues(typeof(T)).Length];
            for (int i = 0; i < t.hints.Length; i++)
            {
                t.hints[i] = Level.UI<Hint>(((T)i).ToString(), Level.Canvas.transform);
                t.hints[i].gameObject.SetActive(false);
            }
            Trigger<TutorialTrigger0>(new Vector3(20, 0, 12));
            Trigger<TutorialTrigger1>(new Vector3(10, 0, 30));
        });
        var panel = UI.Canvas.GameUI.GameUICanvas.instance.sidePanelWrapper.airplaneSidePanel;
        var (baggage, fuel, bus) = (Object.FindObjectOfType<BaggageVehicle>(), Object.FindObjectOfType<FuelVehicle>(), Object.FindObjectOfType<BusController>());
        fuel.GetComponentInChildren<VehicleAudioVisualController>().ReturnFromRefuel(); // the truck's clip out of the refuel area
        bus.GetComponentInChildren<VehicleAudioVisualController>().UnloadBus(); // and the bus's, arriving empty at its stop
        // Shows waits for a state and checks that only its hint is active, or none when hintShown
        // is false. Close closes a hint and expects the next state.
        void Shows(T state, bool hintShown = true, float seconds = 30)
        {
            Until(() => t.currentState == state, seconds);
            Assert.Equal(hintShown ? new[] { state.ToString() } : new string[0], System.Array.FindAll(t.hints, h => h.gameObject.activeSelf).Select(h => h.name));
        }
        void Close(T note, T next) { t.getHint(note).close(); Shows(next); }
        GameLoop.Seconds(1.1f);
        var x = LevelTests.Plane("OK-T");
        // The steps follow the player's order. Each either does what the hint asks or sets the
        // airplane flags that handling would set.
        Shows(T.pressPlaneCard);
        t.getHint(T.pressPlaneCard).close();
        x.AirplaneCard.ActivateCard();
        Shows(T.pressLand);
        panel.MainButtonClick();
        Shows(T.none);
        GameLoop.Seconds(2);
        x.avController.NextAirplaneState(); // landed
        Shows(T.money); // the airplane passes the first trigger volume
        Close(T.money, T.starRating);
        Close(T.starRating, T.peopleInTerminal);
        Close(T.peopleInTerminal, T.planes);
        Close(T.planes, T.pressChooseGate);
        panel.MainButtonClick();
        Shows(T.pressGate);
        GameLoop.Seconds(1);
        // Clicking the gate's screen position chooses it.
        Input.Click(Camera.main.WorldToScreenPoint(Level.Gate.transform.position));
        Shows(T.none);
        Shows(T.terminalDistance); // the second trigger volume, on the way to the gate
        Close(T.terminalDistance, T.none);
        Until(() => x.AirplaneState == S.StopEngine);
        x.avController.NextAirplaneState(); // engine stopped
        Shows(T.pressHandling);
        panel.MainButtonClick();
        Shows(T.pressStairs);
        t.actionStrip.btnsList[0].Click();
        Shows(T.chooseStairs);
        var picker = (AirplaneOptionPicker)t.optionPicker;
        ((AirplaneOptionPickerButton)picker.GetComponentInChildren<AirplaneOptionPickerButton>()).SendVehicle();
        Shows(T.none);
        var control = x.airplaneController;
        control.isPersonsOut = true; // the stairs have brought the people out
        Shows(T.reverseNote);
        // While the reverse note shows, the card is at zero scale; once baggage handling starts it
        // is back at (1, 1, 0).
        Assert.Equal(Vector3.zero, x.AirplaneCard.transform.localScale);
        Close(T.reverseNote, T.pressBaggage);
        VehicleController.ActiveVehicle = baggage;
        Shows(T.pressReverseHandling);
        baggage.GetPlanesWaitingForHandling(null);
        Shows(T.choosePlane);
        baggage.StartHandle(x, true);
        Shows(T.none);
        Assert.Equal((Vector3)Vector2.one, x.AirplaneCard.transform.localScale);
        control.isBaggageOut = true;
        Shows(T.greatfinishyourself);
        Close(T.greatfinishyourself, T.none);
        control.isFueledUp = true; // by the fuel truck, from its tank
        // Drawing 30 from the truck's tank, with the airplane fueled, brings the fuel explanation.
        fuel.fuelCurrentCapacity -= 30;
        Shows(T.explainfuel);
        Close(T.explainfuel, T.pressFuel);
        VehicleController.ActiveVehicle = fuel;
        Shows(T.refuel);
        fuel.SpecialAction();
        Shows(T.greatfinishyourself); // shown again once the truck goes to refill
        Close(T.greatfinishyourself, T.none);
        x.AirplaneCard.ActivateCard();
        panel.MainButtonClick();
        t.actionStrip.btnsList[4].Click(); // people in
        Shows(T.busNote);
        Close(T.busNote, T.pressBus);
        VehicleController.ActiveVehicle = bus;
        Shows(T.sendBus);
        bus.SpecialAction();
        Shows(T.none);
        control.isPersonsIn = control.isBaggageIn = true;
        Shows(T.pressPlaneCard, false); // closed by the player at the start
        x.AirplaneCard.ActivateCard();
        Shows(T.pressTaxi);
        panel.MainButtonClick();
        Until(() => x.AirplaneState == S.StartEngine);
        x.avController.NextAirplaneState(); // engine started
        // Up to 100 s for the taxi to the runway before take-off.
        Shows(T.pressTakeOff, seconds: 100);
        panel.MainButtonClick();
        Shows(T.none);
    }
}
