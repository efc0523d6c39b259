// The scenes the game starts with, in their plainest form: "Levels Scene" (the main menu with the global managers)
// and "Loading Scene". Each is a build callback that makes the project's own classes with their fields set, as the
// engine's scene data would; art is blank placeholders and the data assets are made in code. The tests use it too.
using System;
using System.Collections.Generic;
using UI.Modals;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Every object here is made through UI, so each one carries a RectTransform and sits under its
/// parent when it is given one. The other helpers build on UI by adding an image, a text, a button
/// or a hidden state.
/// </summary>
public static class MenuScenes
{
    // The ten levels' years, then a coming-soon block, Survival (-1) and Free play (-2).
    static readonly string[] years = { "1937", "1938", "1938", "1939", "1942", "1945", "1946", "1946", "1946", "1950" };

    /// <summary>
    /// Program calls this before it loads "Levels Scene", so both scene callbacks are registered
    /// under their names by then.
    /// </summary>
    public static void Register()
    {
        GameLoop.RegisterScene("Levels Scene", BuildLevelsScene);
        // The loading scene holds nothing but one LoadingManager, on an object of that name.
        GameLoop.RegisterScene("Loading Scene", () => new GameObject("LoadingManager").AddComponent<LoadingManager>());
        // Adds one Material per character to "Letters", each named by its character: 26 letters,
        // 10 digits and the hyphen, 37 in all.
        foreach (char c in "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789-")
            GameLoop.AddResource("Letters", new Material(c.ToString()));
    }

    /// <summary>
    /// Builds, in order, the global UI with its menu and settings, the audio manager, three bare
    /// managers, and then the main menu canvas.
    /// </summary>
    static void BuildLevelsScene()
    {
        var scenesData = ScriptableObject.CreateInstance<ScenesData>();
        // The entry count follows years.Length, with two-digit numbering: i = 1 gives "Level 01"
        // and i = 10 gives "Level 10".
        for (int i = 1; i <= years.Length; i++) scenesData.Scenes.Add(new ScenesData.SceneData { Name = "Level " + i.ToString("00") });
        // These two come after the ten levels, so the scene list ends with twelve entries.
        scenesData.Scenes.Add(new ScenesData.SceneData { Name = "LevelS01" });
        scenesData.Scenes.Add(new ScenesData.SceneData { Name = "LevelS02" });

        // The global UI: kept across scenes by globalUIManager.
        var globalUI = UI("GlobalUI", null, typeof(Canvas));
        var global = globalUI.AddComponent<globalUIManager>();
        global.ScenesData = scenesData;
        global.SettingsData = ScriptableObject.CreateInstance<SettingsData>();
        global.clickSound = AudioClip.Create("click", 0.2f);
        // The loader and its text each get their own CanvasGroup, handed to globalUIManager as
        // SceneLoader and LoadingText.
        var loader = UI("SceneLoader", globalUI.transform, typeof(Image), typeof(CanvasGroup));
        loader.GetComponent<Image>().sprite = Sprite.Create("loading screen");
        global.SceneLoader = loader.GetComponent<CanvasGroup>();
        var loadingText = Label("LoadingText", loader.transform, "Loading...");
        global.LoadingText = loadingText.gameObject.AddComponent<CanvasGroup>();

        var menu = UI("GlobalUIMenu", globalUI.transform).AddComponent<GlobalUIMenu>();
        global.GlobalUIMenu = (RectTransform)menu.transform;
        Button("Menu", menu.transform, menu.Toggle);
        menu.MenuWrapper = UI("MenuWrapper", menu.transform);
        // The wrapper starts inactive, so nothing in the menu shows on the first screen.
        menu.MenuWrapper.SetActive(false);
        menu.MainMenu = UI("MainMenu", menu.MenuWrapper.transform, typeof(Image)).AddComponent<GlobalUIMenuModal>();
        var settingsPage = UI("SettingsPage", menu.MenuWrapper.transform, typeof(Image));
        // The settings page carries both globalSettingsUIMenuModal and its own GlobalUIMenuModal.
        // The Settings and Back buttons swap between MainMenu and that modal through ToggleModals.
        var settings = settingsPage.AddComponent<globalSettingsUIMenuModal>();
        var settingsModal = settingsPage.AddComponent<GlobalUIMenuModal>();
        Button("Settings", menu.MainMenu.transform, () => menu.MainMenu.ToggleModals(settingsModal));
        Button("Close", menu.MainMenu.transform, menu.Toggle);
        // Bare Toggles without labels or graphics, made directly on the settings page.
        settings.MusicToggle = UI("MusicToggle", settingsPage.transform).AddComponent<Toggle>();
        settings.SoundsToggle = UI("SoundsToggle", settingsPage.transform).AddComponent<Toggle>();
        Button("Back", settingsPage.transform, () => settingsModal.ToggleModals(menu.MainMenu));

        var audioGo = new GameObject("AudioManager", typeof(AudioSource));
        var audio = audioGo.AddComponent<AudioManager>();
        audio.audioMixer = new AudioMixer();
        audio.menuMusic = AudioClip.Create("menuMusic", 120f);
        audio.purchaseSound = AudioClip.Create("purchase", 0.5f);
        audio.upgradeSound = AudioClip.Create("upgrade", 0.5f);
        audio.errorSound = AudioClip.Create("error", 0.5f);
        // Sound effects get their own AudioSource on a child SFX object, next to the one the
        // AudioManager object is created with.
        audio.sfxAudioSource = new GameObject("SFX").AddComponent<AudioSource>();
        audio.sfxAudioSource.transform.SetParent(audioGo.transform);

        // These three get no fields set; each is only present in the scene.
        new GameObject("localUIManager").AddComponent<localUIManager>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("QuitApplication").AddComponent<QuitApplication>();

        // The main menu: level selection with its detail pane, help, credits, language, music and the web link.
        var canvas = UI("MenuCanvas", null, typeof(Canvas)).transform;
        var wrapper = UI("LevelsBlockWrapper", canvas).AddComponent<LevelsBlockWrapper>();
        wrapper.levelSelectData = LevelSelectData();
        // GameLoop.Asset takes a builder rather than an object, so the block, the page and the dot
        // are passed as callbacks.
        wrapper.levelBlockPrefab = GameLoop.Asset(LevelBlockPrefab);
        wrapper.BlockContentPrefab = GameLoop.Asset(() => (RectTransform)UI("Page", null, typeof(Image)).transform);
        wrapper.dotPrefab = GameLoop.Asset(() => Picture("Dot", null, "dot"));
        var levels = UI("Levels", canvas, typeof(ScrollRect));
        wrapper.swipeContent = (RectTransform)UI("Pages", levels.transform).transform;
        // SwipeTutorial reads this content: OnEnable counts its children as pages. Example: 4
        // pages with startingPage 2 gives a position of 2 / 3.
        levels.GetComponent<ScrollRect>().content = wrapper.swipeContent;
        wrapper.swipe = levels.AddComponent<SwipeTutorial>();
        // Kept disabled, so OnEnable's jump to startingPage waits until the component is enabled
        // again.
        wrapper.swipe.enabled = false;
        wrapper.dotsContainer = (RectTransform)UI("Dots", canvas).transform;
        wrapper.yolanda = Picture("NewProject", canvas, "new project").gameObject;
        var detail = UI("Detail", canvas, typeof(Image)).transform;
        // The detail pane starts with no sprite and with empty year, header and description texts.
        wrapper.detailLevelImage = Picture("LevelPicture", detail, null);
        wrapper.detailYearText = Label("Year", detail, "");
        wrapper.detailHeaderText = Label("Header", detail, "");
        wrapper.detailDescText = Label("Description", detail, "");
        wrapper.playButton = Button("Play", detail, wrapper.StartLevel);

        Button("Help", canvas, wrapper.OpenHelp);
        Button("Credits", canvas, wrapper.OpenCredits);
        wrapper.helpModal = UI("HelpModal", canvas, typeof(Image)).AddComponent<HelpModal>();
        wrapper.helpModal.GetComponent<Image>().sprite = Sprite.Create("how to play");
        Button("CloseHelp", wrapper.helpModal.transform, wrapper.CloseHelp);
        wrapper.creditsModal = UI("CreditsModal", canvas, typeof(Image)).AddComponent<CreditsModal>();
        var creditsText = Label("CreditsText", wrapper.creditsModal.transform, "Credits\nGame director\nGame logic\nGraphics\nSound design");
        // Awake still records the text's start position because the object is active. Each later
        // enable puts the text back there, and Update then moves it up at speed units per second.
        wrapper.creditsModal.scroll = creditsText.gameObject.AddComponent<CreditsScroll>();
        wrapper.creditsModal.scroll.enabled = false;
        Button("CloseCredits", wrapper.creditsModal.transform, wrapper.CloseCredits);

        // Made with no click, because its listener is a method of the toggleBoy that is added
        // next.
        var language = Button("Language", canvas, null);
        var toggle = language.gameObject.AddComponent<toggleBoy>();
        language.onClick.AddListener(toggle.toggleLangBoyOhBoy);
        toggle.speed = 0.2f;
        toggle.not_transparent_boy_wow = 0.3f;
        toggle.A = UI("A", language.transform).transform;
        toggle.B = UI("B", language.transform).transform;
        // A keeps the origin, while B sits 60 units to the right inside the language button.
        toggle.B.localPosition = new Vector3(60f, 0f, 0f);
        toggle.flag_en = Picture("FlagEN", language.transform, "flag EN");
        toggle.flag_cz = Picture("FlagCS", language.transform, "flag CS");
        toggle.toggleBall = Picture("Ball", language.transform, "ball").transform;

        // AudioButton gets the Button and Image of its own object and the two music sprites; no
        // click listener is added here.
        var music = Button("Music", canvas, null).gameObject.AddComponent<AudioButton>();
        music.button = music.GetComponent<Button>();
        music.image = music.GetComponent<Image>();
        music.normalSprite = Sprite.Create("music on");
        music.muteSprite = Sprite.Create("music off");

        var web = Button("Web", canvas, null);
        // The URL component has to exist before urlLinkOrWeb can be added as the click listener.
        var url = web.gameObject.AddComponent<URL>();
        url.link = "https://example.com";
        web.onClick.AddListener(url.urlLinkOrWeb);
    }

    /// <summary>
    /// Gives thirteen entries: ten levels, then coming soon, survival with -1 and free play with
    /// -2. Example: i = 0 gives Setup("level 1", "1937", 0).
    /// </summary>
    static LevelSelectData LevelSelectData()
    {
        var data = ScriptableObject.CreateInstance<LevelSelectData>();
        for (int i = 0; i < years.Length; i++) data.levels.Add(Setup("level " + (i + 1), years[i], 0));
        var soon = Setup("coming soon", "", 0);
        // Only this entry is flagged, and its year text is empty.
        soon.comingSoon = true;
        data.levels.Add(soon);
        data.levels.Add(Setup("survival", "SURVIVAL", -1));
        data.levels.Add(Setup("free play", "FREE PLAY", -2));
        return data;
    }

    /// <summary>
    /// The four sprites are named from the name plus a suffix; "survival" gives "survival icon",
    /// "survival picture", "survival year" and "survival year selected". The same year text goes
    /// into both year fields.
    /// </summary>
    static LevelSetup Setup(string name, string year, int customLevelIndex) => new LevelSetup
    {
        smallSprite = Sprite.Create(name + " icon"),
        largeSprite = Sprite.Create(name + " picture"),
        inActiveYearSprite = Sprite.Create(name + " year"),
        activeYearSprite = Sprite.Create(name + " year selected"),
        yearTextDetail = year,
        yearTextLevel = year,
        customLevelIndex = customLevelIndex
    };

    static LevelBlock LevelBlockPrefab()
    {
        var button = Button("LevelBlock", null, null);
        var block = button.gameObject.AddComponent<LevelBlock>();
        var t = block.transform;
        block.button = button;
        // The chained assignment gives the button's image and inActiveBGSprite the same "block"
        // sprite.
        block.inActiveBGSprite = button.image.sprite = Sprite.Create("block");
        block.activeBGSprite = Sprite.Create("block selected");
        block.starActiveColor = new Color(1f, 0.82f, 0.07f);
        block.iconImage = Picture("Icon", t, null);
        block.textImage = Picture("YearImage", t, null);
        block.starsWrapper = (RectTransform)UI("Stars", t).transform;
        // Exactly three stars, all starting grey at 0.5; starActiveColor is the yellow set above.
        block.starsImages = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            block.starsImages[i] = Picture("Star", block.starsWrapper, "star");
            block.starsImages[i].color = new Color(0.5f, 0.5f, 0.5f);
        }
        // Hidden turns the wrapper off and returns its RectTransform, so the money label sits
        // inside an inactive parent.
        block.textWrapper = Hidden(UI("Money", t));
        block.moneyText = Label("MoneyText", block.textWrapper, "$ 0");
        block.airplanesWrapper = Hidden(UI("Airplanes", t));
        block.airplanesText = Label("AirplanesText", block.airplanesWrapper, "0x");
        // The lock starts off, like the two coming-soon overlays below.
        block.lockedLvlImage = Picture("Locked", t, "lock");
        block.lockedLvlImage.gameObject.SetActive(false);
        block.comingSoonOverlay = Hidden(Label("ComingSoon", t, "Coming soon").gameObject);
        block.comingSoonOverlay2 = Hidden(Label("ComingSoon2", t, "Coming soon").gameObject);
        return block;
    }

    static GameObject UI(string name, Transform parent, params Type[] components)
    {
        // RectTransform is added after the requested components, so no caller has to list it.
        var list = new List<Type>(components) { typeof(RectTransform) };
        var go = new GameObject(name, list.ToArray());
        // Passing false to SetParent keeps the local position, rotation and scale rather than the
        // world ones. A null parent leaves the object at the scene root.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static RectTransform Hidden(GameObject go)
    {
        go.SetActive(false);
        // The cast holds for any object made by UI, since each one has a RectTransform.
        return (RectTransform)go.transform;
    }

    static Image Picture(string name, Transform parent, string sprite)
    {
        var image = UI(name, parent).AddComponent<Image>();
        // A null sprite name leaves the image without a sprite, as the detail picture and the
        // block's icon need.
        if (sprite != null) image.sprite = Sprite.Create(sprite);
        return image;
    }

    static Text Label(string name, Transform parent, string text)
    {
        var label = UI(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    // A button with the click sound (ButtonSetup); click is its listener as the scene would wire it.
    static Button Button(string name, Transform parent, UnityAction click)
    {
        // Each button gets a RectTransform, Image, Button and ButtonSetup, which is why callers
        // can read button.image.
        var go = UI(name, parent, typeof(Image), typeof(Button), typeof(ButtonSetup));
        var button = go.GetComponent<Button>();
        // With a null click no listener is added, so the caller wires its own, as Language and Web
        // do.
        if (click != null) button.onClick.AddListener(click);
        return button;
    }
}
