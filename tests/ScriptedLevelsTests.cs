using System.Collections.Generic;
using SyvoTra;
using UI.Modals;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Start = AirplanesManager.AirplaneStartState;
using S = AirplanesManager.AirplaneState;

public class ScriptedLevelsTests
{
    // The pieces a scripted level's scene adds: camera, walkers, the script on the ScriptingManager's object.
    static T Scripted<T>() where T : LevelScripting
    {
        CamerasTests.MainCamera(new Vector3(0, 30, 0), new Vector3(90, 0, 0), typeof(MobileTouchCamera), typeof(CameraTargetFollower));
        Level.Add<VehiclesManager>("VehiclesManager").enabled = false; // no vehicles: the walkers only look at its lists
        Level.Add<CharactersManager>("CharactersManager");
        var script = Level.Add<T>("Scripting");
        script.gameObject.AddComponent<ScriptingManager>().levelScripting = script;
        return script;
    }

    // Levels 4, 6 and 9: the special airplane lands, taxis to the exit and waits there for the script's clip.
    static ScriptingLevel04 Script04()
    {
        var s = Scripted<ScriptingLevel04>();
        s.playlist = new[] { AudioClip.Create("Finale", 60) };
        s.light = Level.Add<Light>("Sun");
        s.flagsPuff = Level.Add<ParticleSystem>("Flags Puff");
        s.occupWrapper = Level.Go("Occupation", Level.Canvas.transform);
        s.occupWrapper.SetActive(false);
        s.occupProgress = Level.UI<Image>("Progress", s.occupWrapper.transform);
        s.stopPoint = Level.Go("Stop", null).transform;
        s.stopPoint.position = new Vector3(6, 0, 52);
        s.charactersPoint = Level.Go("Square", null).transform;
        s.charactersPoint.position = new Vector3(10, 0, 70);
        s.flagMaterial = new Material("Flag");
        s.flags = new Renderer[] { Level.Add<MeshRenderer>("Flag 1"), Level.Add<MeshRenderer>("Flag 2") };
        s.ChristmasTree = Level.Go("Tree", null);
        s.ChristmasTree.SetActive(false);
        s.airplaneSetup = Level.Plane("OK-X");
        s.airplaneStateList = Level.Add<StateList>("Special States");
        s.airplaneStateList.States = new List<StatesData.StateWrapper>();
        foreach (var state in new System.Type[] { typeof(d_APS_Landing), typeof(d_APS_MoveFromRunwayToExit), typeof(d_APS_Empty) })
            s.airplaneStateList.States.Add(new StatesData.StateWrapper { AirplaneState = (AirplaneStateBase)s.airplaneStateList.gameObject.AddComponent(state) });
        return s;
    }

    static void Until(System.Func<bool> done, float seconds = 60)
    {
        for (float t = 0; t < seconds && !done(); t += 0.1f) GameLoop.Frame(0.1f);
        Assert.True(done());
    }

    [Theory, InlineData(4), InlineData(9)]
    public void LastAirplaneLeavingBringsTheSpecialAirplaneWhoseCrewEndsTheLevel(int level)
    {
        GameLoop.Reset();
        var data = Level.NewData();
        data.AddStart(Start.WaitForTakeoff, "OK-D");
        data.CharactersData.Pilots.Add(WalkersTests.Walker("Pilot", new Material("Cap")));
        data.CharactersData.Elves.Add(WalkersTests.Walker("Elf", new Material("Green")));
        ScriptingLevel04 s = null;
        Level.Load(data, level, () => s = Script04());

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

        Until(() => AirportManager.instance.ActiveAirplanesList.Count == 1 && LevelTests.Plane("OK-X") != null, 5);
        Assert.False(d);
        var x = LevelTests.Plane("OK-X");
        Assert.Equal((S.Landing, s.airplaneStateList.States), (x.AirplaneState, x.states));
        GameLoop.Seconds(2);
        x.avController.NextAirplaneState();
        Until(() => x.stateIndex == 2);
        s.MoveFromExitToHP();
        Until(() => Vector3.Distance(x.tow.transform.position, s.stopPoint.position) < 1);
        x.door.transform.localPosition = new Vector3(3.5f, 0, 0); // the door is off the airplane's obstacle centre, as on a model
        s.PersonsOut();
        GameLoop.Seconds(1);
        var crew = CharactersManager.instance.pilotsList;
        Until(() => crew.Count == (level == 9 ? 7 : 2) && crew.TrueForAll(c => !c.gameObject.activeSelf));
        Assert.All(crew, c => Assert.True(Vector3.Distance(c.transform.position, AirportManager.instance.terminal.arrivalsPoint.transform.position) < 0.5f));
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

        s.StartStage1();
        GameLoop.Seconds(10.5f);
        s.StartStage1();
        Assert.True(s.occupWrapper.activeSelf);
        Assert.Equal(0.9f, s.occupProgress.fillAmount, 3);
        var (a, b, c, d) = (LevelTests.Plane("OK-A"), LevelTests.Plane("OK-B"), LevelTests.Plane("OK-C"), LevelTests.Plane("OK-D"));
        d.airplaneController.ConfirmState();
        Until(() => d.AirplaneState == S.Takeoff, 100);
        Until(() => s.stopAllAirplaneActions, 100);
        Assert.Equal(0f, s.occupProgress.fillAmount);
        d.avController.NextAirplaneState(); // its take-off clip ends while the others are sent away
        Until(() => LevelTests.Plane("OK-X") != null, 10);
        Assert.False(a || b || d);
        Assert.Equal(new[] { c }, AirportManager.instance.ActiveAirplanesList.FindAll(p => p != LevelTests.Plane("OK-X")));
        Assert.Equal(2, UI.Canvas.GameUI.GameUICanvas.instance.cardsWrapper.airplaneCardsWrapper.airplaneCardsList.Count);
        GameLoop.Seconds(30, 0.1f);
        Assert.Null(LevelTests.Plane("OK-E"));
    }

    [Fact]
    public void Level6PassengersWaveFromTheTerminalAndServingItsAirplanesStartsStage2()
    {
        GameLoop.Reset();
        var data = Level.NewData();
        data.AirplanesData.Airplanes[0].airplaneModel = AirplanesManager.AirplaneModel.Spitfire;
        data.AddStart(Start.Handle, "OK-S");
        var setup = data.WavesData.StartAirplanes[0].Airplanes[0];
        setup.Model = AirplanesManager.AirplaneModel.Spitfire;
        data.WavesData.StartAirplanes[0].Airplanes[0] = setup;
        data.CharactersData.Passengers.Add(WalkersTests.Walker("Passenger", new Material("Coat")));
        data.CharactersData.maleCompareAnimator = new RuntimeAnimatorController();
        var waving = data.CharactersData.wavingFemaleAnimator = new RuntimeAnimatorController();
        ScriptingLevel04 s = null;
        Level.Load(data, 6, () => { s = Script04(); s.airplanesCount = 1; s.charactersPoint.position = new Vector3(3, 0, 63); });
        s.airplaneSetup.Model = AirplanesManager.AirplaneModel.Spitfire;

        var terminal = AirportManager.instance.terminal;
        var walkers = CharactersManager.instance.passengersList;
        GameLoop.Seconds(2.1f);
        Assert.Equal((5, 15, 15), (walkers.Count, terminal.CurrentIncomingCapacity, terminal.ReservedIncomingCapacity));
        var spitfire = LevelTests.Plane("OK-S");
        spitfire.AirplaneCard.ActivateCard();
        spitfire.airplaneController.isPersonsOut = true; // the stairs have brought its people out
        Assert.Equal((true, 1100, false), (s.stopAllAirplaneActions, GameManager.instance.Money, spitfire.AirplaneCard));
        Assert.Null(Airplane.ActiveAirplane);
        Until(() => LevelTests.Plane("OK-X") != null, 5);
        Assert.Same(s.playlist, AudioManager.instance.Playlist);

        GameLoop.Seconds(20, 0.1f);
        Assert.Equal((20, 0), (walkers.Count, terminal.CurrentIncomingCapacity));
        Assert.All(walkers, w => Assert.True(w.gameObject.activeSelf));
        Assert.Equal(_CharacterController.Direction.None, walkers[0].direction); // arrived at the square, waving
        Assert.Same(waving, walkers[0].animator.runtimeAnimatorController);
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
        Level.Load(data, -1, () => { var s = Scripted<ScriptingLevelS01>(); s.airplaneLimit = 2; s.airplaneIcon = icon; });
        AudioManager.instance.errorSound = AudioClip.Create("Error", 1);

        var bar = Level.Bar;
        Assert.Equal((true, false, false, false), (bar.airplanesCountWrapper.gameObject.activeSelf, bar.starsBG.gameObject.activeSelf,
            bar.starsProgress.gameObject.activeSelf, bar.airplanesWrapper.gameObject.activeSelf));
        Assert.Equal("0x", bar.airplanesCountText.text);
        var icons = bar.airplaneIconsWrapper.GetComponentsInChildren<Image>();
        Assert.Equal(2, icons.Length);
        LevelTests.TakeOff(LevelTests.Plane("OK-D"));
        Until(() => bar.airplanesCountText.text == "1x", 5);
        Assert.NotNull(LevelTests.Plane("OK-E"));
        Assert.False(GameManager.instance.GameOverBool || GameManager.instance.GameWonBool);

        Until(() => icons[0].color.Equals(Color.red), 8);
        Assert.Equal(("Error", 0, false), (AudioManager.instance.sfxAudioSource.clip.name, LevelTests.Plane("OK-E").Reward, GameManager.instance.GameOverBool));
        Assert.False(icons[1].color.Equals(Color.red));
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
        Assert.False(bar.starsBG.gameObject.activeSelf || bar.starsProgress.gameObject.activeSelf || bar.airplanesWrapper.gameObject.activeSelf
            || bar.airplanesCountWrapper.gameObject.activeSelf);
        LevelTests.TakeOff(LevelTests.Plane("OK-D"));
        GameLoop.Seconds(2);
        Assert.Empty(AirportManager.instance.ActiveAirplanesList);
        Assert.False(GameManager.instance.GameOverBool || GameManager.instance.GameWonBool);

        Level.Menus.menuModal.Restart();
        var saved = globalUIManager.instance.saveData.levels[-2];
        Assert.Equal((1100, 1), (saved.Score, saved.AirplanesCount));
        GameLoop.Seconds(2);
        Assert.Equal((1000, 1f), (GameManager.instance.Money, Time.timeScale));
    }
}
