// Builds a level in code as a level scene would: its data assets, managers, airport, in-level UI and the
// airplane and tow prefabs. Tests change the data (Level.NewData) before Level.Load.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UI;
using UI.Canvas.GameUI;
using UI.Cards;
using UI.Modals;
using UI.SidePanel;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ACP = AirplanesManager.AirplaneConfirmPoints;

/// <summary>
/// Holds the objects made by the most recent Build so tests can reach them. Each Load overwrites
/// Canvas, Runway and Gate with the new scene's objects.
/// </summary>
public static class Level
{
    /// <summary>
    /// The same name is registered with GameLoop, loaded by SceneManager and listed in ScenesData
    /// by Globals, so all three must stay equal.
    /// </summary>
    public const string Scene = "Level";
    // The scene objects being built; `more` (Load) may add to them, e.g. Canvas.ToInstantiate.
    public static GameUICanvas Canvas;
    public static Runway Runway;
    public static Gate Gate;
    /// <summary>
    /// Bar and Menus go through GameUICanvas.instance, not the Canvas field. They reach the status
    /// bar and menu wrapper that the canvas holds once it exists.
    /// </summary>
    public static StatusBar Bar => GameUICanvas.instance.statusBar;
    public static MenuModalsWrapper Menus => GameUICanvas.instance.menuModalsWrapper;

    // Level data with small workable values: 1000 money, 300 score for 3 stars, one airplane model (DC3: 10 seats,
    // reward 100, 120 s, 60 fuel), no start airplanes and no waves.
    public static LevelData NewData() => GameLoop.Asset(() =>
    {
        // Every sub-asset is created and assigned first, because the lines below write into
        // VariablesData, UpgradesData, GlobalData, AirplanesData and StatesData through `d`.
        var d = SO<LevelData>();
        d.WavesData = SO<WavesData>(); d.AirplanesData = SO<AirplanesData>(); d.CharactersData = SO<CharactersData>();
        d.VehiclesData = SO<VehiclesData>(); d.StatesData = SO<StatesData>(); d.UpgradesData = SO<UpgradesData>();
        d.VariablesData = SO<VariablesData>(); d.GlobalData = SO<GlobalData>();
        var v = d.VariablesData;
        // The clip is named "Level music"; a test reads this name back from the music source after
        // four seconds.
        v.playlist = new[] { AudioClip.Create("Level music", 60) };
        v.startMoney = 1000; v.maxStarsScore = 300; v.startTerminalIncomingCapacity = 20;
        // Chained assignment gives the small, medium and large classes the same value, so a test
        // sees 100 for any class unless it overrides one.
        v.airsm_Reward = v.airmd_Reward = v.airlg_Reward = 100;
        v.airsm_Time = v.airmd_Time = v.airlg_Time = 120;
        v.airsm_FuelUnits = v.airmd_FuelUnits = v.airlg_FuelUnits = 60;
        v.airsm_FuelUnitTick = v.airmd_FuelUnitTick = v.airlg_FuelUnitTick = 5;
        // Each upgrade list has two steps. The first step sets no price; the second costs 200.
        // Incoming capacity goes 30 then 40, and speed goes 5 then 8.
        d.UpgradesData.terminalUpgrades = new[] { new ld_TerminalUpgrade { incomingCapacity = 30 }, new ld_TerminalUpgrade { price = 200, incomingCapacity = 40 } };
        d.UpgradesData.towerUpgrades = new[] { new ld_TowerUpgrade { airplanesSpeed = 5 }, new ld_TowerUpgrade { price = 200, airplanesSpeed = 8 } };
        d.GlobalData.coinSound = AudioClip.Create("Coin", 1);
        d.GlobalData.towPrefab = TowPrefab();
        // This is the only airplane prefab. Its model is DC3, and Plane always asks for DC3.
        d.AirplanesData.Airplanes.Add(AirplanePrefab());
        d.StatesData.DefaultStateList = DefaultStates();
        return d;
    });

    /// <summary>
    /// Every setup uses the DC3 model, so it matches the single prefab in AirplanesData. Only the
    /// call sign differs between airplanes.
    /// </summary>
    public static WavesData.ld_AirplaneSetup Plane(string callSign) => new WavesData.ld_AirplaneSetup
    { Model = AirplanesManager.AirplaneModel.DC3, CallSign = callSign, Airport = "Paris", Airlines = "Air", Country = AirportManager.Country.FR };

    /// <summary>
    /// Each call adds one start entry holding one airplane. The default time of 60 is the
    /// CurrentTime that tests expect on start airplanes.
    /// </summary>
    public static void AddStart(this LevelData d, AirplanesManager.AirplaneStartState state, string callSign, int gateID = 1, int time = 60) =>
        d.WavesData.StartAirplanes.Add(new WavesData.ld_StartAirplane { state = state, airplaneTime = time, gateID = gateID, Airplanes = new List<WavesData.ld_AirplaneSetup> { Plane(callSign) } });

    /// <summary>
    /// Each call adds one wave with one airplane. Tests treat TimeOffset as seconds after the level
    /// starts: an offset of 2 has not spawned at 1.9 s but has at 2.1 s.
    /// </summary>
    public static void AddWave(this LevelData d, float timeOffset, string callSign) =>
        d.WavesData.Airplanes.Add(new WavesData.ld_Airplane { TimeOffset = timeOffset, Airplanes = new List<WavesData.ld_AirplaneSetup> { Plane(callSign) } });

    // The managers a level finds when started from the menu (kept across loads), the flag sprites, and an empty save.
    public static void Globals()
    {
        // GAME_DATA_PATH is set to a temp folder whose name includes the process id, so test
        // processes running at once get different folders.
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "level-tests-" + Environment.ProcessId));
        // Removing the save file makes Globals begin with no saved levels. File.Delete does not
        // throw when the file is absent.
        File.Delete(Application.persistentDataPath + "/saveData.gd");
        // One sprite is added per Country value, named in lower case (FR gives "fr"), under the
        // "Flags" resource path.
        foreach (AirportManager.Country c in Enum.GetValues(typeof(AirportManager.Country)))
            GameLoop.AddResource("Flags", Sprite.Create(c.ToString().ToLower()));
        GameLoop.Build(() =>
        {
            var g = new GameObject("Global UI").AddComponent<globalUIManager>();
            g.SceneLoader = Add<CanvasGroup>("Scene Loader", g.transform);
            g.LoadingText = Add<CanvasGroup>("Loading Text", g.SceneLoader.transform);
            g.ScenesData = SO<ScenesData>();
            // Only the level scene is listed in ScenesData, under the name in Scene.
            g.ScenesData.Scenes.Add(new ScenesData.SceneData { Name = Scene });
            var audio = new GameObject("Audio", typeof(AudioSource)).AddComponent<AudioManager>();
            audio.sfxAudioSource = Add<AudioSource>("SFX", audio.transform);
            audio.menuMusic = AudioClip.Create("Menu music", 60);
            // One clip serves as the purchase, upgrade and error sound.
            audio.purchaseSound = audio.upgradeSound = audio.errorSound = AudioClip.Create("Sound", 1);
        });
    }

    // Registers the level scene built from data (level number `level`, `more` adds objects) and loads it; the first
    // frame runs (Start: money, start airplanes, waves begin).
    public static void Load(LevelData data, int level = 2, Action more = null)
    {
        // Globals is skipped when a globalUIManager already exists. A second Load in the same run
        // then reuses the global managers and the save state.
        if (globalUIManager.instance == null) Globals();
        // The scene is registered as a builder, not built once. `more` runs after Build, so it can
        // change the objects Build made. A Restart later in a test gets a fresh build from the
        // same data.
        GameLoop.RegisterScene(Scene, () => { Build(data, level); more?.Invoke(); });
        SceneManager.LoadScene(Scene);
        // Only this one frame runs before Load returns. Tests then drive time themselves.
        GameLoop.Frame();
    }

    static void Build(LevelData data, int level)
    {
        // The data goes into DataManager's levelDataOriginal field through InLevelScreen.Set.
        // Tests check that LevelDataOriginal is this object and LevelData is a different one.
        InLevelScreen.Set(Add<DataManager>("DataManager"), "levelDataOriginal", data);
        Add<localUIManager>("Local UI");
        var gm = Add<GameManager>("GameManager");
        gm.currentLevel = level;
        // Level 2 unlocks 3; the save test expects reachedLevel 3 after winning level 2.
        gm.levelToUnlock = level + 1;
        Add<InputManager>("InputManager");
        // The type is written as UnityEngine.Canvas because the static field Canvas hides the type
        // name inside this class.
        Canvas = new GameObject("Game UI", typeof(UnityEngine.Canvas), typeof(CanvasScaler)).AddComponent<GameUICanvas>();
        // The list is made through GameLoop.Asset. The side panel is the only child created bare:
        // it is not passed through Wire.
        Canvas.ToInstantiate = GameLoop.Asset(() => new List<CanvasChild> { StatusBarPrefab(), CardsPrefab(), ModalsPrefab(), UI<SidePanelWrapper>("Side Panels", null), MenusPrefab() });
        Add<AirplanesManager>("AirplanesManager");
        Add<WavesManager>("WavesManager");
        Add<AirportManager>("AirportManager");

        // runway along x; its exit lies inside the runway collider, the holding point and gate outside
        Runway = Add<Runway>("Runway");
        // The collider is 100 wide on x and 10 deep on z around the origin, so it spans x -50..50
        // and z -5..5. The exit at z 4 is inside it; the holding point (z 20) and gate (z 40) are
        // outside.
        var rc = Add<BoxCollider>("RunwayCollider", Runway.transform);
        rc.size = new Vector3(100, 4, 10); rc.isTrigger = true; rc.tag = "Runway";
        rc.gameObject.AddComponent<RunwayCollider>();
        // Spawner (x -40), start point (x -45) and take-off point (x 45) all lie along the
        // runway's x axis within its length.
        Add<AirplaneSpawner>("Spawner", Runway.transform).transform.position = new Vector3(-40, 0, 0);
        Go("StartPoint", Runway.transform).transform.position = new Vector3(-45, 0, 0);
        Go("TakeOffPoint", Runway.transform).transform.position = new Vector3(45, 0, 0);
        var exit = Add<RunwayExit>("Exit", Runway.transform);
        exit.transform.position = new Vector3(20, 0, 4);
        // The holding point is a root object, not a child of the runway. It is reached only
        // through exit.holdingPoint.
        exit.holdingPoint = Add<HoldingPoint>("HoldingPoint");
        exit.holdingPoint.transform.position = new Vector3(20, 0, 20);
        exit.holdingPoint.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        Gate = Add<Gate>("Gate 1");
        Gate.transform.position = new Vector3(0, 0, 40);
        Gate.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        // The gate gets the "Gate" tag and a trigger collider, as the runway collider gets
        // "Runway".
        Gate.tag = "Gate";
        Add<SpriteRenderer>("Highlight", Gate.transform);

        var terminal = Add<Terminal>("Terminal");
        terminal.transform.position = new Vector3(0, 0, 60);
        terminal.arrivalsPoint = Point("Arrivals", terminal.transform);
        terminal.departuresPoint = Point("Departures", terminal.transform);
        terminal.baggagePoint = Point("Baggage", terminal.transform);
        terminal.entry = Go("Entry", terminal.transform).transform;
        terminal.baggageDumpPoint = Go("Baggage Dump", terminal.transform).transform;
        // One particle system is shared by all four terminal puff effects.
        terminal.entryPuffEffect = terminal.departuresPuffEffect = terminal.arrivalsPuffEffect = terminal.baggagePuffEffect = Add<ParticleSystem>("Puff", terminal.transform);
        Add<Tower>("Tower");
        Add<Hangar>("Hangar");
        // The bus stop is a child of the bus area. Its puff effect is a separate root object.
        Add<BusStop>("Bus Stop", Add<BusArea>("Bus Area").transform).puffEffect = Add<ParticleSystem>("Puff", null);
    }

    static StateList DefaultStates()
    {
        // All state components live on this one GameObject; list.States keeps them in the order
        // added.
        var list = Add<StateList>("Default States");
        list.States = new List<StatesData.StateWrapper>();
        // S adds state component T and wraps it. `confirm` marks a state that waits for the
        // player, and `acp` tags its confirm point.
        void S<T>(bool confirm = false, ACP acp = ACP.None) where T : AirplaneStateBase =>
            list.States.Add(new StatesData.StateWrapper { AirplaneState = list.gameObject.AddComponent<T>(), Confirmable = confirm, acp = acp });
        // The states run from landing to despawn. Four states are confirmable: Landing,
        // WaitForGate, Handle and WaitForTakeoff. MoveFromRunwayToExit has a confirm point but is
        // not confirmable.
        S<d_APS_Landing>(true, ACP.Land); S<d_APS_MoveFromRunwayToExit>(false, ACP.MoveToHolding); S<d_APS_MoveFromExitToHolding>();
        S<d_APS_WaitForGate>(true, ACP.WaitingForGate); S<d_APS_MoveFromHoldingToGate>(); S<d_APS_StopEngine>();
        S<d_APS_Handle>(true, ACP.Handle); S<d_APS_StartEngine>(); S<d_APS_ReadyForTakeoff>(); S<d_APS_MoveFromGateToStart>();
        S<d_APS_WaitForTakeoff>(true, ACP.WaitingForTakeOff); S<d_APS_MoveFromStartToRunway>(); S<d_APS_Takeoff>(); S<d_APS_Despawn>();
        return list;
    }

    // DC3, small: 10 seats, 2 pilots, 1 steward; the tow hangs 3 units ahead of it.
    static Airplane AirplanePrefab()
    {
        // The rigidbody, trigger box collider and audio source are created with the object; the
        // Airplane component is added last.
        var a = new GameObject("DC3", typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource)).AddComponent<Airplane>();
        var t = a.transform;
        a.tag = "Airplane";
        a.GetComponent<BoxCollider>().isTrigger = true;
        a.gameObject.AddComponent<AirplaneController>();
        a.airplaneModel = AirplanesManager.AirplaneModel.DC3;
        a.seatsCount = 10; a.pilotsCount = 2; a.stewardsCount = 1;
        a.hingeJointAnchor = new Vector3(0, 0, 1); a.hingeJointConnectedAnchor = new Vector3(0, 0, 2);
        a.idleSound = a.startSound = a.stopSound = a.landingSound = AudioClip.Create("Engine", 3);
        // The tow spawn point is 3 units along the airplane's local z.
        Go("TowSpawnPoint", t).transform.localPosition = new Vector3(0, 0, 3);
        var model = Go("Model", t);
        model.AddComponent<Animator>();
        model.AddComponent<AirplaneAudioVisualController>();
        a.modelAirplane = model.transform;
        var door = Point("Door", t);
        // The fuel point has three mid points: "In", "Out" and "Away". All are direct children of
        // the airplane.
        Add<MultiplePoints>("Fuel", t).midPoints = new[] { Go("In", t).transform, Go("Out", t).transform, Go("Away", t).transform };
        Go("Baggage", t);
        var ring = Add<SelectRing>("SelectRing", t);
        ring.spriteRenderer = ring.gameObject.AddComponent<SpriteRenderer>();
        Add<Obstacle>("Obstacle", t).radius = 3;
        a.puffEffect = Add<ParticleSystem>("Puff", t);
        a.doorPuffEffect = Add<ParticleSystem>("Door Puff", door.transform);
        return a;
    }

    /// <summary>
    /// The tow is created with all the components it needs: physics, a hinge joint for the hitch
    /// and a NavMeshAgent for moving.
    /// </summary>
    static Tow TowPrefab() =>
        new GameObject("Tow", typeof(Rigidbody), typeof(BoxCollider), typeof(HingeJoint), typeof(NavMeshAgent), typeof(AgentController)).AddComponent<Tow>();

    static StatusBar StatusBarPrefab()
    {
        var bar = Wire(UI<StatusBar>("Status Bar", null));
        // Wire makes three stars; all start hidden. A test expects only the first to show after
        // one reward of 100 out of 300.
        foreach (var star in bar.stars) star.gameObject.SetActive(false);
        // The airplanes count text is moved into its wrapper, and the wrapper starts hidden.
        Into(bar.airplanesCountWrapper, bar.airplanesCountText);
        return bar;
    }

    static CardsWrapper CardsPrefab()
    {
        var cards = UI<CardsWrapper>("Cards", null);
        var scroll = UI<ScrollRect>("Scroll", cards.transform);
        // The cast holds because UI creates the object with a RectTransform.
        scroll.content = (RectTransform)UI<HorizontalLayoutGroup>("Content", scroll.transform).transform;
        var row = UI<AirplaneCardsRow>("Airplane Cards", scroll.content);
        row.hlg = row.gameObject.AddComponent<HorizontalLayoutGroup>();
        // The card has no parent and serves only as the prefab the row copies. It is 120 by 60.
        var card = UI<AirplaneCard>("Airplane Card", null);
        card.rt = (RectTransform)card.transform;
        card.rt.sizeDelta = new Vector2(120, 60);
        row.cardPrefab = Wire(card);
        return cards;
    }

    static ModalsWrapper ModalsPrefab()
    {
        var modals = Wire(UI<ModalsWrapper>("Modals", null));
        // The two modals are bare Modal objects and are not wired.
        modals.vehiclesModal = UI<Modal>("Vehicles", null);
        modals.buildingsModal = UI<Modal>("Buildings", null);
        return modals;
    }

    static MenuModalsWrapper MenusPrefab()
    {
        var menus = Wire(UI<MenuModalsWrapper>("Menu Modals", null));
        menus.endLevelModal = Wire(UI<LevelEndModal>("Level End", null));
        // Tests compare star colours with starColor: lit stars get this green, unlit ones do not.
        menus.endLevelModal.starColor = Color.green;
        Into(menus.endLevelModal.airplanesWrapper, menus.endLevelModal.airplanesText);
        // The stars Wire made are moved under starsWrapper, keeping their local values.
        foreach (var star in menus.endLevelModal.stars) star.transform.SetParent(menus.endLevelModal.starsWrapper, false);
        menus.menuModal = UI<MenuModal>("Menu", null);
        // The buttons are created only as named children; the return value of Make is not used.
        foreach (var b in new[] { "Resume", "Restart", "Exit" }) Make(typeof(Button), b, menus.menuModal.transform);
        foreach (var b in new[] { "Menu", "Restart" }) Make(typeof(Button), b, menus.endLevelModal.transform);
        menus.musicButton = Wire(UI<AudioButton>("Music", null));
        return menus;
    }

    // Gives each unset serialized field of c that holds UI (text, image, button, rect, object, sprite, clip, or an
    // array of 3 of them) a child or placeholder named after the field, as a prefab's wiring would.
    public static T Wire<T>(T c) where T : Component
    {
        // The walk climbs from the concrete type up to MonoBehaviour but stops before it.
        // DeclaredOnly makes each field visit once, at the class that declares it.
        for (var type = c.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsDefined(typeof(HideInInspector))
                    && (f.GetValue(c) == null || f.GetValue(c) is Array { Length: 0 }))
                {
                    // Names drop leading underscores, so "_text" gives a child named "text".
                    var name = f.Name.TrimStart('_');
                    var e = f.FieldType.GetElementType();
                    // When Make returns null for an unsupported type, the field is set to null
                    // again and stays unset.
                    if (!f.FieldType.IsArray) f.SetValue(c, Make(f.FieldType, name, c.transform));
                    else if (Make(e, name + " 1", c.transform) is object first)
                    {
                        var arr = Array.CreateInstance(e, 3);
                        arr.SetValue(first, 0);
                        for (int i = 1; i < 3; i++) arr.SetValue(Make(e, name + " " + (i + 1), c.transform), i);
                        f.SetValue(c, arr);
                    }
                }
        return c;
    }

    public static object Make(Type t, string name, Transform parent)
    {
        // Checks run in order. Sprites and clips get no object. A GameObject field gets an
        // inactive child. A Transform or other non-UI type returns null, so Wire leaves that field
        // unset.
        if (t == typeof(Sprite)) return Sprite.Create(name);
        if (t == typeof(AudioClip)) return AudioClip.Create(name, 1);
        if (t == typeof(GameObject)) { var go = Go(name, parent); go.SetActive(false); return go; }
        if (t == typeof(RectTransform)) return Go(name, parent, typeof(RectTransform)).transform;
        if (t == typeof(TextAnimation)) return Go(name, parent, typeof(Text), typeof(Animator), typeof(TextAnimation)).GetComponent<TextAnimation>();
        if (!typeof(UIBehaviour).IsAssignableFrom(t)) return null;
        var ui = Go(name, parent, typeof(RectTransform));
        // A Button gets an Image and a child Text whose label is the button's name.
        if (t == typeof(Button)) { ui.AddComponent<Image>(); UI<Text>("Text", ui.transform).text = name; }
        return ui.AddComponent(t);
    }

    // A wrapper shown only on some levels, hidden, holding its content.
    static void Into(RectTransform wrapper, Component content)
    {
        // Passing false keeps the content's local position, rotation and scale.
        content.transform.SetParent(wrapper, false);
        wrapper.gameObject.SetActive(false);
    }

    public static T SO<T>() where T : ScriptableObject => ScriptableObject.CreateInstance<T>();
    public static GameObject Go(string name, Transform parent, params Type[] types)
    {
        var go = new GameObject(name, types);
        // With a null parent the object stays at the scene root. SetParent(false) keeps the new
        // object's local values.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }
    public static T Add<T>(string name, Transform parent = null) where T : Component => Go(name, parent).AddComponent<T>();
    /// <summary>
    /// The RectTransform is added at creation, so transform casts to RectTransform, as CardsPrefab
    /// relies on.
    /// </summary>
    public static T UI<T>(string name, Transform parent) where T : Component => Go(name, parent, typeof(RectTransform)).AddComponent<T>();
    public static Point Point(string name, Transform parent)
    {
        var p = Add<Point>(name, parent);
        p.midPoint = Go("Mid", p.transform).transform;
        return p;
    }
}
