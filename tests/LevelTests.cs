/*
 * Integration tests that build a level through Level, load it and step it through GameLoop, then
 * check managers, airplanes, UI and the save. Each test starts with GameLoop.Reset, changes a
 * fresh LevelData and calls Level.Load, so one frame has already run before the first assertion.
 * Time moves only through GameLoop.Frame, Frames and Seconds, so all waits are in simulated
 * seconds. Plane finds a spawned airplane by call sign, and TakeOff drives an airplane waiting for
 * take-off until it leaves.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Start = AirplanesManager.AirplaneStartState;
using S = AirplanesManager.AirplaneState;

public class LevelTests
{
    /// <summary>
    /// Find returns null for a call sign that has not spawned; the wave tests rely on this with
    /// Assert.Null.
    /// </summary>
    internal static Airplane Plane(string callSign) => AirportManager.instance.ActiveAirplanesList.Find(a => a.callSign == callSign);

    // The player confirms the take-off; the airplane taxis onto the runway and its take-off animation ends.
    internal static void TakeOff(Airplane a)
    {
        a.airplaneController.ConfirmState();
        // The loop gives the airplane at most 1000 frames of 0.1 s, that is 100 simulated seconds,
        // to reach Takeoff.
        for (int i = 0; i < 1000 && a.AirplaneState != S.Takeoff; i++) GameLoop.Frame(0.1f);
        Assert.Equal(S.Takeoff, a.AirplaneState);
        // Once take-off has been reached, the call moves it to the next state; the reward tests
        // expect it paid after this step.
        a.avController.NextAirplaneState();
    }

    [Fact]
    public void LevelStartsWithItsDataMoneyMusicAndAirport()
    {
        GameLoop.Reset();
        var data = Level.NewData();
        // Only medium reward and large time are changed. The check at the end expects small reward
        // 100, medium reward 200 and large time 300.
        data.VariablesData.airmd_Reward = 200;
        data.VariablesData.airlg_Time = 300;
        Level.Load(data);

        Assert.Same(data, DataManager.instance.LevelDataOriginal);
        Assert.NotSame(data, DataManager.instance.LevelData);
        Assert.Equal(1000, GameManager.instance.Money);
        Assert.Equal("1000", Level.Bar.moneyText.GetComponent<UnityEngine.UI.Text>().text);
        Assert.Same(data.VariablesData.playlist, AudioManager.instance.Playlist);
        // After four seconds the music source is playing the level's clip, not the menu music.
        GameLoop.Seconds(4);
        Assert.Equal("Level music", AudioManager.instance.musicAudioSource.clip.name);
        var airport = AirportManager.instance;
        // The airport holds exactly the runway and gate that Build made.
        Assert.Equal(new[] { Level.Runway }, airport.runways);
        Assert.Equal(new[] { Level.Gate }, airport.gates);
        Assert.True(airport.terminal && airport.tower && airport.hangar && airport.busArea);
        Assert.Equal((100, 200, 300), (AirplanesManager.instance.airsm_Reward, AirplanesManager.instance.airmd_Reward, AirplanesManager.instance.airlg_Time));
    }

    [Fact]
    public void StartAirplanesArePlacedByTheirStartState()
    {
        GameLoop.Reset();
        var data = Level.NewData();
        data.AddStart(Start.MoveFromExitToHolding, "OK-A");
        data.AddStart(Start.WaitForGate, "OK-B");
        data.AddStart(Start.Handle, "OK-C");
        data.AddStart(Start.WaitForTakeoff, "OK-D");
        Level.Load(data);

        var runway = Level.Runway;
        var exit = runway.runwayExits[0];
        var (a, b, c, d) = (Plane("OK-A"), Plane("OK-B"), Plane("OK-C"), Plane("OK-D"));
        // Each start state places its airplane and takes a spot. A sits at the runway exit with
        // the runway taken. B sits at the holding point with it taken. C sits at the gate, 6 units
        // along its forward, with the gate taken. D sits at the runway start with handling done.
        Assert.Equal((S.MoveFromExitToHolding, exit.transform.position, false), (a.AirplaneState, a.transform.position, runway.isFree));
        Assert.Equal((S.WaitForGate, exit.holdingPoint.transform.position, false), (b.AirplaneState, b.transform.position, exit.holdingPoint.isFree));
        Assert.Equal((S.Handle, Level.Gate, false), (c.AirplaneState, c.gate, Level.Gate.isFree));
        Assert.Equal(Level.Gate.transform.position + Level.Gate.transform.forward * 6, c.transform.position);
        Assert.Equal((S.WaitForTakeoff, runway.startPoint.position, true), (d.AirplaneState, d.transform.position, d.IsHandlingDone()));
        // D starts with a full tank, while the others hold 30 to 39 units of fuel.
        Assert.Equal(d.fuelTank, d.currentFuel);
        var cards = UI.Canvas.GameUI.GameUICanvas.instance.cardsWrapper.airplaneCardsWrapper.airplaneCardsList;
        Assert.Equal(4, cards.Count);
        foreach (var p in new[] { a, b, c, d })
        {
            Assert.Same(p.transform.parent, p.tow.transform.parent);
            Assert.Same(p, cards.Find(card => card.airplane == p).airplane);
            // There are 10 passengers (seatsCount), the time is 60 (AddStart's default), and
            // baggage is between 6 and 14.
            Assert.Equal((10, 10, 60f), (p.currentPassengers, p.newPassengers, p.CurrentTime));
            Assert.InRange(p.currentBaggage, 6, 14);
            Assert.InRange(p.newBaggage, 6, 14);
            if (p != d) Assert.InRange(p.currentFuel, 30, 39);
        }
    }

    [Fact]
    public void WavesSpawnAfterTheirOffsetsAndTheBarCountsEveryAirplane()
    {
        GameLoop.Reset();
        var data = Level.NewData();
        data.AddStart(Start.WaitForGate, "OK-B");
        data.AddWave(2, "OK-E");
        data.AddWave(3, "OK-F");
        Level.Load(data);

        // The count covers start airplanes and waves: 1 + 2 = 3.
        Assert.Equal(3, WavesManager.instance.CountAirplanes());
        Assert.Equal("3", Level.Bar.airplanesMaxText.text);
        // The wave offset is 2 s. At 1.9 s only the start airplane exists; at 2.1 s OK-E is
        // landing and waits for confirmation.
        GameLoop.Seconds(1.9f);
        Assert.Single(AirportManager.instance.ActiveAirplanesList);
        GameLoop.Seconds(0.2f);
        var e = Plane("OK-E");
        Assert.Equal((S.Landing, true, 2), (e.AirplaneState, e.airplaneController.needConfirmation, WavesManager.instance.AirplaneIndex));
        Assert.Same(e.AirplaneCard.airplane, e);
        // At 5.1 s in total, the wave with offset 3 has spawned.
        GameLoop.Seconds(3);
        Assert.NotNull(Plane("OK-F"));
    }

    [Fact]
    public void WavesWaitWhileSpawningIsOffOrTheRunwayIsTaken()
    {
        GameLoop.Reset();
        var data = Level.NewData();
        data.AddWave(1, "OK-E");
        data.AddWave(1, "OK-F");
        Level.Load(data);

        // With spawning off, both waves (offset 1) are overdue after 3 s. One frame after turning
        // it on spawns only the first.
        WavesManager.instance.canSpawnAirplane = false;
        GameLoop.Seconds(3);
        Assert.Empty(AirportManager.instance.ActiveAirplanesList);
        WavesManager.instance.canSpawnAirplane = true;
        GameLoop.Frame();
        Assert.NotNull(Plane("OK-E"));
        // Marking the runway taken holds OK-F back for 3 s; freeing the runway lets it spawn on
        // the next frame.
        Level.Runway.FreeRunway(false);
        GameLoop.Seconds(3);
        Assert.Null(Plane("OK-F"));
        Level.Runway.FreeRunway(true);
        GameLoop.Frame();
        Assert.NotNull(Plane("OK-F"));
    }

    [Fact]
    public void DepartingAirplanePaysItsRewardIntoMoneyAndScore()
    {
        GameLoop.Reset();
        var data = Level.NewData();
        data.AddStart(Start.WaitForTakeoff, "OK-D");
        // OK-B stays in the level, so the level neither ends when OK-D leaves nor counts as won or
        // lost.
        data.AddStart(Start.WaitForGate, "OK-B");
        Level.Load(data);

        var d = Plane("OK-D");
        TakeOff(d);
        // A reward of 100 raises money from 1000 to 1100 and score to 100. That is 100/300, one
        // third of the star bar, so only the first star shows.
        Assert.Equal((1100, 100f), (GameManager.instance.Money, GameManager.instance.Score));
        Assert.Equal(1f / 3, Level.Bar.starsProgress.fillAmount, 3);
        Assert.Equal((true, false), (Level.Bar.stars[0].gameObject.activeSelf, Level.Bar.stars[1].gameObject.activeSelf));
        Assert.Equal("1", Level.Bar.airplanesCurrentText.GetComponent<UnityEngine.UI.Text>().text);
        GameLoop.Seconds(2);
        // Assert.False uses Unity's object-to-bool test: after two seconds the airplane has been
        // destroyed.
        Assert.False(d);
        Assert.Single(AirportManager.instance.ActiveAirplanesList);
        Assert.True(Level.Runway.isFree);
        Assert.False(GameManager.instance.GameWonBool || GameManager.instance.GameOverBool);
    }

    [Fact]
    public void MoneyBelowZeroIsGameOverUnlessTheLevelIsWon()
    {
        GameLoop.Reset();
        Level.Load(Level.NewData());

        // Money at exactly 0 is not game over. One more unit down to -1 ends the game, stops time
        // and shows "$ -1".
        GameManager.instance.Money -= 1000;
        Assert.False(GameManager.instance.GameOverBool);
        GameManager.instance.Money -= 1;
        var modal = Level.Menus.endLevelModal;
        Assert.Equal((true, 0f, "Game over", "$ -1"), (GameManager.instance.GameOverBool, Time.timeScale, modal.resultText.text, modal.scoreText.text));
        Assert.NotEqual(modal.starColor, modal.stars[0].color);

        GameLoop.Reset();
        Level.Load(Level.NewData());
        // Once the level is won, negative money no longer turns into game over.
        GameManager.instance.GameWon(2);
        GameManager.instance.Money = -5;
        Assert.False(GameManager.instance.GameOverBool);
    }

    [Fact]
    public void StarsFollowTheScoreThresholds()
    {
        GameLoop.Reset();
        Level.Load(Level.NewData());

        var gm = GameManager.instance;
        // With a max of 300, a star is gained at each third: 100, 200 and 300. Scores above 300
        // stay at 3.
        foreach (var (score, stars) in new[] { (99, 0), (100, 1), (199, 1), (200, 2), (299, 2), (300, 3), (400, 3) })
        {
            gm.Score = score;
            Assert.Equal(stars, gm.GetStarsCount());
        }
        Assert.Equal(1f, Level.Bar.starsProgress.fillAmount);
        Assert.All(Level.Bar.stars, s => Assert.True(s.gameObject.activeSelf));

        // With a max of 10, the thirds fall at about 3.33 and 6.67, so 3 gives 0 stars, 4 gives 1
        // and 7 gives 2.
        InLevelScreen.Set(gm, "maxStarsScore", 10); // thirds of 3.33
        foreach (var (score, stars) in new[] { (3, 0), (4, 1), (6, 1), (7, 2) })
        {
            gm.Score = score;
            Assert.Equal(stars, gm.GetStarsCount());
        }
    }

    [Fact]
    public void LastAirplaneLeavingEndsTheLevelWithStarsSavedAndShown()
    {
        GameLoop.Reset();
        var data = Level.NewData();
        // With a max of 150, the thirds are 50, so one reward of 100 earns 2 stars but not the
        // third.
        data.VariablesData.maxStarsScore = 150;
        data.AddStart(Start.WaitForTakeoff, "OK-D");
        Level.Load(data);

        TakeOff(Plane("OK-D"));
        var modal = Level.Menus.endLevelModal;
        Assert.Equal((true, 0f, "Level completed!", "$ 1100"), (GameManager.instance.GameWonBool, Time.timeScale, modal.resultText.text, modal.scoreText.text));
        Assert.Equal(new[] { modal.starColor, modal.starColor }, new[] { modal.stars[0].color, modal.stars[1].color });
        Assert.NotEqual(modal.starColor, modal.stars[2].color);
        GameLoop.Frames(10);
        Assert.Equal(Vector3.one, modal.transform.localScale);
        var save = globalUIManager.instance.saveData;
        // The save records 2 stars and score 1100 (the money) for level 2, and reachedLevel 3 from
        // levelToUnlock.
        Assert.Equal((2, 1100, 3), (save.levels[2].Stars, save.levels[2].Score, save.reachedLevel));

        modal.Menu();
        GameLoop.Seconds(2);
        // Menu goes to the loading scene with the level list as its target, and sets time scale
        // back to 1.
        Assert.Equal(("Loading Scene", "Levels Scene", 1f), (SceneManager.GetActiveScene().name, globalUIManager.instance.sceneNameToLoadFromLoading, Time.timeScale));
    }

    [Fact]
    public void NoStarIsGameOverUnsavedAndRestartReloadsTheLevel()
    {
        GameLoop.Reset();
        var data = Level.NewData();
        // With a max of 1000, the score of 100 is under the first third (333). Even though the
        // last airplane left, this is game over and nothing is saved.
        data.VariablesData.maxStarsScore = 1000;
        data.AddStart(Start.WaitForTakeoff, "OK-D");
        Level.Load(data);

        TakeOff(Plane("OK-D"));
        Assert.Equal((true, false, "Game over"), (GameManager.instance.GameOverBool, GameManager.instance.GameWonBool, Level.Menus.endLevelModal.resultText.text));
        Assert.Empty(globalUIManager.instance.saveData.levels);

        var gm = GameManager.instance;
        Level.Menus.endLevelModal.Restart();
        GameLoop.Seconds(2);
        // Restart rebuilds the scene: a new GameManager, money back to 1000 and OK-D again waiting
        // for take-off.
        Assert.NotSame(gm, GameManager.instance);
        Assert.Equal((1000, 1f, S.WaitForTakeoff), (GameManager.instance.Money, Time.timeScale, Plane("OK-D").AirplaneState));
    }

    [Fact]
    public void SaveLevelKeepsTheBetterRecordAndLoadReadsItBack()
    {
        GameLoop.Reset();
        Level.Load(Level.NewData());

        var g = globalUIManager.instance;
        // LevelSaveData takes score, stars and airplanes count, in that order, as the assertions
        // below show.
        g.SaveLevel(2, new LevelSaveData(500, 2, 0), 3);
        // The assertions expect the record for level 2 to keep 500 and 2 stars over 900 and 1
        // star. The level 1 save passes reachedLevel 2, yet reachedLevel stays 3.
        g.SaveLevel(2, new LevelSaveData(900, 1, 0), 3);
        g.SaveLevel(1, new LevelSaveData(900, 3, 0), 2);
        GameManager.instance.currentLevel = -1;
        // For negative levels, the kept values are 5 airplanes over 4 on level -1, and score 800
        // over 600 on level -2.
        g.SaveLevel(-1, new LevelSaveData(0, 0, 5), 0);
        g.SaveLevel(-1, new LevelSaveData(900, 0, 4), 0);
        GameManager.instance.currentLevel = -2;
        g.SaveLevel(-2, new LevelSaveData(800, 0, 1), 0);
        g.SaveLevel(-2, new LevelSaveData(600, 0, 9), 0);
        // Clearing saveData makes Load read the file back instead of returning the values in
        // memory.
        g.saveData = null;
        g.Load();

        var s = g.saveData;
        Assert.Equal((2, 500, 3), (s.levels[2].Stars, s.levels[2].Score, s.reachedLevel));
        Assert.Equal((5, 800), (s.levels[-1].AirplanesCount, s.levels[-2].Score));
        // A later save of level 2 with 3 stars raises its stars to 3.
        g.SaveLevel(2, new LevelSaveData(700, 3, 0), 3);
        Assert.Equal(3, g.saveData.levels[2].Stars);
    }

    [Fact]
    public void PauseMenuStopsTimeAndResumeRestartGoOn()
    {
        GameLoop.Reset();
        var data = Level.NewData();
        data.AddStart(Start.WaitForGate, "OK-B");
        Level.Load(data);

        var menu = Level.Menus.menuModal;
        var b = Plane("OK-B");
        // Press returns whether the button was found and pressed. Ten frames later time is
        // stopped, the menu is at full scale and the overlay is shown.
        Assert.True(GameLoop.Press("menuButton"));
        GameLoop.Frames(10);
        Assert.Equal((0f, Vector3.one, true), (Time.timeScale, menu.transform.localScale, Level.Menus.bgOverlay.activeSelf));
        float time = b.CurrentTime;
        GameLoop.Frames(10);
        // While paused, the airplane's CurrentTime does not change.
        Assert.Equal(time, b.CurrentTime);
        menu.Resume();
        GameLoop.Frames(10);
        Assert.Equal((1f, Vector3.zero, false), (Time.timeScale, menu.transform.localScale, Level.Menus.bgOverlay.activeSelf));
        // After Resume, CurrentTime drops below the paused value, so the timer counts down again.
        Assert.True(b.CurrentTime < time);

        // Escape also pauses the game.
        Input.Press(KeyCode.Escape);
        GameLoop.Frame();
        Assert.Equal(0f, Time.timeScale);
        var gm = GameManager.instance;
        menu.Restart();
        GameLoop.Seconds(2);
        Assert.NotSame(gm, GameManager.instance);
        Assert.Equal((1f, 1000), (Time.timeScale, GameManager.instance.Money));
        // Restarting from the pause menu saves nothing for level 2.
        Assert.Empty(globalUIManager.instance.saveData.levels);
    }

    [Fact]
    public void ExitSavesOnlyTheSpecialLevelAndGoesToTheMenu()
    {
        GameLoop.Reset();
        Level.Load(Level.NewData());
        // Exit from level 2 saves nothing. Exit from level -2 saves its money (1500) as the score
        // and writes the save file.
        Level.Menus.menuModal.Exit();
        GameLoop.Seconds(2);
        Assert.Equal("Loading Scene", SceneManager.GetActiveScene().name);
        Assert.Empty(globalUIManager.instance.saveData.levels);

        GameLoop.Reset();
        Level.Load(Level.NewData(), -2);
        GameManager.instance.Money = 1500;
        Level.Menus.menuModal.Exit();
        GameLoop.Seconds(2);
        Assert.Equal("Loading Scene", SceneManager.GetActiveScene().name);
        Assert.Equal(1500, globalUIManager.instance.saveData.levels[-2].Score);
        Assert.True(File.Exists(Application.persistentDataPath + "/saveData.gd"));
    }
}
