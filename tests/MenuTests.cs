/*
 * Drives the main menu end to end through the GameLoop harness. Each test resets the loop and
 * boots "Levels Scene" with GAME_DATA_PATH pointing at a save folder. It then presses named
 * buttons, advances frames or simulated seconds, and checks the active scene, the screen text and
 * the singleton managers. Start returns the folder it used, so a test can change the save, Restart
 * on that folder and see what a fresh boot reads back. Start does not reset GameLoop itself, so
 * tests call GameLoop.Reset first; Restart does both.
 */
using System;
using System.IO;
using System.Linq;
using UI.Modals;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The main menu as the example starts it (MenuScenes), with the save in a fresh folder; Restart starts it again on it.
public class MenuTests
{
    /// <summary>
    /// Uses a new temporary folder when none is given. The environment variable is set before the
    /// scenes are registered and loaded, so the boot reads and writes its save there, as the first
    /// test relies on. The one Frame after LoadFirstScene runs the first update before any
    /// assertion.
    /// </summary>
    static string Start(string folder = null)
    {
        folder ??= Directory.CreateTempSubdirectory("save").FullName;
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
        MenuScenes.Register();
        GameLoop.LoadFirstScene("Levels Scene");
        GameLoop.Frame();
        return folder;
    }

    /// <summary>
    /// The reset comes first so the same folder's save is read by a new set of managers. This is
    /// how tests check what persisted.
    /// </summary>
    static void Restart(string folder)
    {
        GameLoop.Reset();
        Start(folder);
    }

    static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Gives up silently after 300 frames. The asserts that follow are what fail when the condition
    /// never holds.
    /// </summary>
    static void FramesUntil(Func<bool> done)
    {
        for (int i = 0; i < 300 && !done(); i++) GameLoop.Frame();
    }

    [Fact]
    public void BootMakesOneKeptManagerWithANewEnglishSaveAndTheLoaderFadesAfterEachLoad()
    {
        GameLoop.Reset();
        // Czech is set before booting. The later English check then shows that the unreadable save
        // was replaced by a new one whose language was applied.
        Translator.Instance.ChangeLang(Translator.Lang.cs);
        var folder = Directory.CreateTempSubdirectory("save").FullName;
        File.WriteAllText(folder + "/saveData.gd", "not a save"); // an unreadable save starts anew
        Start(folder);
        var manager = globalUIManager.instance;
        // A new save starts at level 1.
        Assert.Equal(1, manager.saveData.reachedLevel);
        Assert.Equal(Translator.Lang.en, Translator.Instance.GetCurrentLanguage());
        Assert.Equal(37, manager.letters.Count);
        // The loader overlay is up right after boot and inactive after 1.5 simulated seconds.
        Assert.Contains("SceneLoader", GameLoop.Screen());
        GameLoop.Seconds(1.5f);
        Assert.False(manager.SceneLoader.gameObject.activeSelf);

        // A round trip through the loading scene checks what survives scene changes. It must be
        // the same globalUIManager, with exactly one of it and of AudioManager, and the loader
        // must be active during the load and inactive after.
        localUIManager.instance.LoadLevelsScene(true);
        FramesUntil(() => Scene == "Loading Scene");
        Assert.True(manager.SceneLoader.gameObject.activeSelf);
        FramesUntil(() => Scene == "Levels Scene");
        GameLoop.Seconds(1.5f);
        Assert.Same(manager, globalUIManager.instance);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<globalUIManager>());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<AudioManager>());
        Assert.False(manager.SceneLoader.gameObject.activeSelf);
        Assert.Contains("[Play]", GameLoop.Screen());
    }

    [Fact]
    public void LevelSelectionShowsTheSaveLocksLaterLevelsAndFillsTheDetailOfThePressedBlock()
    {
        GameLoop.Reset();
        var folder = Start();
        var save = globalUIManager.instance.saveData;
        // Saves reached level 3, three and one stars for levels 1 and 2, and entries under keys -1
        // and -2, then reboots. The blocks are built from the saved data, with the negative keys
        // showing an airplane count and money instead of stars.
        save.reachedLevel = 3;
        save.levels[1] = new LevelSaveData(0, 3, 0);
        save.levels[2] = new LevelSaveData(0, 1, 0);
        save.levels[-1] = new LevelSaveData(0, 0, 12);
        save.levels[-2] = new LevelSaveData(4500, 0, 0);
        globalUIManager.instance.Save();
        Restart(folder);

        var wrapper = LevelsBlockWrapper.instance;
        var blocks = wrapper.levelBlocks;
        // 13 blocks over 2 pagination dots, with 9 on the first page.
        Assert.Equal(13, blocks.Count);
        Assert.Equal(2, wrapper.dotsContainer.childCount);
        Assert.Equal(9, wrapper.swipeContent.GetChild(0).childCount);
        // A star counts as earned when its image has the active colour, so the first three blocks
        // read 3, 1 and 0.
        int Stars(LevelBlock b) => b.starsImages.Count(i => i.color.Equals(b.starActiveColor));
        Assert.Equal(new[] { 3, 1, 0 }, blocks.Take(3).Select(Stars));
        // Press names count from 1, so #4 is blocks[3]. That is level 4, past reached level 3, so
        // it is locked and the press fails; #11 cannot be pressed either.
        Assert.True(blocks[3].lockedLvlImage.gameObject.activeSelf);
        Assert.False(GameLoop.Press("LevelBlock(Clone)#4"));
        Assert.False(GameLoop.Press("LevelBlock(Clone)#11"));
        Assert.Equal("12x", blocks[11].airplanesText.text);
        Assert.Equal("$ 4500", blocks[12].moneyText.text);
        // With no press, the active block is the reached level's, blocks[2], on the first page.
        Assert.Same(blocks[2], wrapper.ActiveLevelBlock);
        Assert.Equal(0, wrapper.swipe.startingPage);

        // Pressing #2 selects blocks[1] and fills the year, header and description from that
        // level.
        Assert.True(GameLoop.Press("LevelBlock(Clone)#2"));
        Assert.Same(blocks[1], wrapper.ActiveLevelBlock);
        Assert.Equal("1938", wrapper.detailYearText.text);
        Assert.Equal("Development", wrapper.detailHeaderText.text);
        Assert.StartsWith("The airport has 3", wrapper.detailDescText.text);
    }

    [Fact]
    public void ReachingPastTheLastLevelSelectsTheOneBeforeComingSoonOnItsPage()
    {
        GameLoop.Reset();
        var folder = Start();
        // Reached level 11 selects blocks[9], on page index 1, scrolled fully right (normalized
        // position 1).
        globalUIManager.instance.saveData.reachedLevel = 11;
        globalUIManager.instance.Save();
        Restart(folder);

        var wrapper = LevelsBlockWrapper.instance;
        Assert.Same(wrapper.levelBlocks[9], wrapper.ActiveLevelBlock);
        Assert.Equal(1, wrapper.swipe.startingPage);
        Assert.Equal(1f, wrapper.swipe.GetComponent<UnityEngine.UI.ScrollRect>().horizontalNormalizedPosition);
    }

    [Fact]
    public void PlayGoesThroughTheLoadingSceneToTheLevelWithItsYear()
    {
        GameLoop.Reset();
        Start();
        var manager = globalUIManager.instance;
        GameLoop.Seconds(1.5f);
        // Play works once the loader has faded. The loading scene appears with the loader at alpha
        // 1, then "Level 01" loads and yearLevel holds its year.
        Assert.True(GameLoop.Press("Play"));
        FramesUntil(() => Scene == "Loading Scene");
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<LoadingManager>());
        Assert.Equal(1f, manager.SceneLoader.alpha);
        FramesUntil(() => Scene != "Loading Scene");
        Assert.Equal("Level 01", Scene);
        Assert.Equal("1937", manager.yearLevel);
        GameLoop.Seconds(1.5f);
        Assert.False(manager.SceneLoader.gameObject.activeSelf);
    }

    [Fact]
    public void SurvivalLoadsItsOwnScene()
    {
        GameLoop.Reset();
        Start();
        // #12 is blocks[11], the survival block. Play loads LevelS01, and yearLevel is "SURVIVAL"
        // rather than a year.
        Assert.True(GameLoop.Press("LevelBlock(Clone)#12"));
        Assert.True(GameLoop.Press("Play"));
        GameLoop.Seconds(3);
        Assert.Equal("LevelS01", Scene);
        Assert.Equal("SURVIVAL", globalUIManager.instance.yearLevel);
    }

    [Fact]
    public void LanguageToggleSwapsAndTheChoiceComesBackAfterARestart()
    {
        GameLoop.Reset();
        var folder = Start();
        // One press switches to Czech, and the screen then draws the EN flag with the other tint.
        Assert.True(GameLoop.Press("Language"));
        GameLoop.Seconds(1);
        Assert.Equal(Translator.Lang.cs, Translator.Instance.GetCurrentLanguage());
        Assert.Contains("FlagEN <flag EN #FFFFFF4D>", GameLoop.Screen());

        // Setting English directly does not write the save. After Restart the saved Czech choice
        // is applied again, as the Czech header shows, and one more press returns to English.
        Translator.Instance.ChangeLang(Translator.Lang.en);
        Restart(folder);
        Assert.Equal(Translator.Lang.cs, globalUIManager.instance.saveData.lang);
        Assert.Equal("Počátek", LevelsBlockWrapper.instance.detailHeaderText.text);
        Assert.True(GameLoop.Press("Language"));
        Assert.Equal(Translator.Lang.en, Translator.Instance.GetCurrentLanguage());
    }

    [Fact]
    public void MenuMusicPlaysAndTheMuteIsSavedWhileButtonsClick()
    {
        GameLoop.Reset();
        var folder = Start();
        var audio = AudioManager.instance;
        // Seven seconds in, the menu music clip is playing.
        GameLoop.Seconds(7);
        Assert.True(audio.musicAudioSource.isPlaying);
        Assert.Equal("menuMusic", audio.musicAudioSource.clip.name);

        // Music mutes the music source and plays the click clip on the SFX source. The mute is
        // saved, so after Restart the music is still muted and the button shows its off state.
        Assert.True(GameLoop.Press("Music"));
        Assert.True(audio.musicAudioSource.mute);
        Assert.Equal("click", audio.sfxAudioSource.clip.name);
        Assert.True(audio.sfxAudioSource.isPlaying);

        Restart(folder);
        Assert.True(AudioManager.instance.musicAudioSource.mute);
        Assert.Contains("[Music] <music off>", GameLoop.Screen());
    }

    [Fact]
    public void GlobalMenuOpensSwitchesToSettingsAndCloses()
    {
        GameLoop.Reset();
        Start();
        // Frames after each press let the UI update. Settings replaces the menu list, and Back
        // then Close leave neither Settings nor Back on screen.
        Assert.True(GameLoop.Press("Menu"));
        GameLoop.Frame();
        Assert.Contains("[Settings]", GameLoop.Screen());
        Assert.True(GameLoop.Press("Settings"));
        GameLoop.Frame();
        var screen = GameLoop.Screen();
        Assert.Contains("[x] MusicToggle", screen);
        Assert.DoesNotContain("[Settings]", screen);
        Assert.True(GameLoop.Press("Back"));
        Assert.True(GameLoop.Press("Close"));
        GameLoop.Frame();
        Assert.DoesNotContain("[Settings]", GameLoop.Screen());
        Assert.DoesNotContain("[Back]", GameLoop.Screen());
    }

    [Fact]
    public void HelpOpensAndClosesAndCreditsScrollOnlyWhileOpen()
    {
        GameLoop.Reset();
        Start();
        // The half-second waits let the modal finish opening or closing before the screen is read.
        Assert.True(GameLoop.Press("Help"));
        GameLoop.Seconds(0.5f);
        Assert.Contains("[CloseHelp]", GameLoop.Screen());
        Assert.True(GameLoop.Press("CloseHelp"));
        GameLoop.Seconds(0.5f);
        Assert.DoesNotContain("HelpModal", GameLoop.Screen());

        var credits = LevelsBlockWrapper.instance.creditsModal.scroll.GetComponent<RectTransform>();
        Assert.True(GameLoop.Press("Credits"));
        GameLoop.Seconds(1);
        // Credits scroll while open (y above 40 after a second). After closing, y holds for
        // another second, so the scroll stops with the modal.
        Assert.True(credits.anchoredPosition.y > 40f);
        Assert.True(GameLoop.Press("CloseCredits"));
        GameLoop.Seconds(0.5f);
        float y = credits.anchoredPosition.y;
        GameLoop.Seconds(1);
        Assert.Equal(y, credits.anchoredPosition.y);
        Assert.DoesNotContain("CreditsText", GameLoop.Screen());
    }

    [Fact]
    public void AModalButtonPressedAgainClosesAndAnotherModalTakesItsPlace()
    {
        GameLoop.Reset();
        Start();
        var help = LevelsBlockWrapper.instance.helpModal;
        Assert.True(GameLoop.Press("Help"));
        GameLoop.Seconds(0.5f);
        // A second press on the same button closes Help to zero scale.
        Assert.True(GameLoop.Press("Help"));
        GameLoop.Seconds(0.5f);
        Assert.Equal(Vector3.zero, help.transform.localScale);

        Assert.True(GameLoop.Press("Help"));
        GameLoop.Seconds(0.5f);
        // Opening Credits while Help is open scales Help to zero and Credits to one, and makes
        // Credits the active modal.
        Assert.True(GameLoop.Press("Credits"));
        GameLoop.Seconds(0.5f);
        Assert.Equal(Vector3.zero, help.transform.localScale);
        Assert.Equal(Vector3.one, LevelsBlockWrapper.instance.creditsModal.transform.localScale);
        Assert.Same(LevelsBlockWrapper.instance.creditsModal, Modal.activeModal);
    }

    [Fact]
    public void WebLinkOpensAndEscapeQuitsOnlyOnYes()
    {
        GameLoop.Reset();
        Start();
        // Console output is captured around the press because the opened URL is reported there.
        // Console.Out is restored in finally so a failing press does not leave it redirected.
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { Assert.True(GameLoop.Press("Web")); }
        finally { Console.SetOut(console); }
        Assert.Contains("Open URL: https://example.com", output.ToString());

        // Each Escape opens the exit popup. No and Dismiss close it without quitting, and only Yes
        // sets GameLoop.quit, which is why it is tried last.
        foreach (var answer in new[] { "No", "Dismiss", "Yes" })
        {
            Input.Press(KeyCode.Escape);
            GameLoop.Frame();
            Assert.Contains("Do you really want to exit?", GameLoop.Screen());
            Assert.True(GameLoop.Press(answer));
            GameLoop.Frame();
            Assert.DoesNotContain("MNPopup", GameLoop.Screen());
            Assert.Equal(answer == "Yes", GameLoop.quit);
        }
    }
}
