// The rest of the in-level screen on top of Level: full side panels and management modals in the canvas, the main
// camera, the event system, the ground, and a VehiclesManager with stair vehicles (1 bought of 4) and a fuel truck.
using System;
using System.Collections.Generic;
using System.Reflection;
using UI.Canvas.GameUI;
using UI.Cards;
using UI.Modals;
using UI.SidePanel;
using UI.SidePanel.AirplaneSidePanel;
using UI.SidePanel.VehicleSidePanel;
using UI.Tabs;
using UI.Tabs.Buttons;
using UI.Tabs.TabContentDetails;
using UI.Tabs.TabContents;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Level;
using VT = VehiclesManager.VehicleType;

public static class InLevelScreen
{
    // Level data with vehicles and upgrades: stairs cost 100, 150 to upgrade (2 levels), the fuel truck holds 40 units,
    // the hangar takes 1 airplane (2 at level 2, for 300). The vehicles stand still (no speed).
    public static LevelData Data()
    {
        // Each upgrade array holds one entry per level: index 0 is the starting level and index 1
        // is the level-2 upgrade with its price.
        var d = NewData();
        var u = d.UpgradesData;
        u.stairUpgrades = new[] { new ld_VehicleUpgrade(), new ld_VehicleUpgrade { price = 150 } };
        u.fuelUpgrades = new[] { new ld_FuelUpgrade { capacity = 40 }, new ld_FuelUpgrade { price = 150, capacity = 60 } };
        u.hangarUpgrades = new[] { new ld_HangarUpgrade { capacity = 1 }, new ld_HangarUpgrade { price = 300, capacity = 2 } };
        // There are two render sprites per vehicle kind, named by level, and the UI tests read
        // these names back; for example, Stairs 1 becomes Stairs 2 after the upgrade.
        for (int i = 0; i < 2; i++)
        {
            d.GlobalData.stairUpgradesMaterials[i].render = Sprite.Create("Stairs " + (i + 1));
            d.GlobalData.fuelUpgradesMaterials[i].render = Sprite.Create("Fuel " + (i + 1));
        }
        var v = d.VariablesData;
        // Baggage vehicles and buses are set to zero; the stair buy price of 100 is what the
        // option picker and the vehicles modal show in the UI tests.
        v.stairVehicleMaxAmount = 4; v.fuelVehicleMaxAmount = 1; v.baggageVehicleMaxAmount = v.busVehicleMaxAmount = 0;
        v.stairVehicleBuyPrice = 100;
        // The vehicle prefabs are built inside GameLoop.Asset, and the lambda returns the data it
        // filled.
        GameLoop.Asset(() =>
        {
            d.VehiclesData.Stairs.Add(new VehiclesData.ld_VehiclePrefab { Vehicle = Vehicle<StairVehicle>("Stairs", "Character") });
            // The fuel prefab gets a Staffs child with an Animator, a start sound, and a special
            // action with a Refill button background. The UI tests find the vehicle panel's first
            // button hidden for stairs and shown for this truck.
            var fuel = Vehicle<FuelVehicle>("Fuel", "Fuel");
            fuel.staffs = Go("Staffs", fuel.transform, typeof(Animator));
            fuel.startSound = AudioClip.Create("Start", 5);
            fuel.hasSpecialAction = true;
            fuel.specialActionBtnBg = Sprite.Create("Refill");
            d.VehiclesData.Fuels.Add(new VehiclesData.ld_VehiclePrefab { Vehicle = fuel });
            return d;
        });
        return d;
    }

    /// <summary>
    /// Builds the screen in the level 2 load callback and then runs the caller's extra setup, so
    /// that setup can rely on the camera, ground and vehicles manager made by Build.
    /// </summary>
    public static void Load(LevelData data, Action more = null) => Level.Load(data, 2, () => { Build(); more?.Invoke(); });

    static void Build()
    {
        // Edits the canvas's list of children before they are built: the airplane card prefab is
        // found in the cards wrapper (inactive children included), and its blue and red
        // backgrounds are switched off.
        var list = Level.Canvas.ToInstantiate;
        var card = list.Find(c => c is CardsWrapper).GetComponentInChildren<AirplaneCardsRow>(true).cardPrefab;
        foreach (var field in new[] { "_blueBackground", "_redBackground" }) Get<Image>(card, field).gameObject.SetActive(false);
        // The plain modals and side-panel wrappers in the list are replaced, each at its own
        // index, by the full ones built here; the value of the assignment, the side panels, is
        // what the lambda returns.
        GameLoop.Asset(() =>
        {
            list[list.FindIndex(c => c is ModalsWrapper)] = Modals();
            return list[list.FindIndex(c => c is SidePanelWrapper)] = SidePanels();
        });
        Add<EventSystem>("EventSystem");
        // A 500 × 1 × 500 box centred at -0.5 puts the ground's top face at height 0, spanning
        // ±250 on x and z.
        var ground = Add<BoxCollider>("Ground");
        ground.size = new Vector3(500, 1, 500);
        ground.transform.position = new Vector3(0, -0.5f, 0);
        // The camera is tagged MainCamera so that Camera.main, which the tests' taps go through,
        // finds it; it sits 100 above the ground and looks straight down with an orthographic size
        // of 60.
        var camera = Go("Main Camera", null, typeof(Camera), typeof(SyvoTra.MobileTouchCamera), typeof(CameraTargetFollower));
        camera.tag = "MainCamera";
        camera.transform.SetPositionAndRotation(new Vector3(0, 100, 20), Quaternion.Euler(90, 0, 0));
        var view = camera.GetComponent<Camera>();
        (view.orthographic, view.orthographicSize) = (true, 60);
        // The follow zoom matches the starting size of 60, and CamerasTests shows that following
        // an airplane sets the size to this zoom.
        camera.GetComponent<CameraTargetFollower>().airplaneAnimationZoom = 60;
        var vm = Add<VehiclesManager>("VehiclesManager");
        // Four stair start points stand 8 apart at z 50, at x values of -30, -22, -14 and -6; the
        // single fuel start is at (30, 0, 50), and the refuel entry is 5 units nearer at (30, 0,
        // 45).
        vm.stairStartLocations = new Point[4];
        for (int i = 0; i < 4; i++) (vm.stairStartLocations[i] = Point("Stairs Start", null)).transform.position = new Vector3(-30 + 8 * i, 0, 50);
        (vm.fuelStartLocations = new[] { Point("Fuel Start", null) })[0].transform.position = new Vector3(30, 0, 50);
        (vm.fuelRefuelPointIn = Go("Refuel In", null).transform).position = new Vector3(30, 0, 45);
    }

    /// <summary>
    /// Builds one vehicle prefab: a body with a BoxCollider, a PathFollower and an AudioSource, an
    /// animated Model child, and a selection ring with its sprite renderer. One particle system
    /// serves both puff effects, and one clip serves both engine sounds.
    /// </summary>
    static T Vehicle<T>(string name, string tag) where T : VehicleController
    {
        var v = Go(name, null, typeof(BoxCollider), typeof(PathFollower), typeof(AudioSource)).AddComponent<T>();
        v.tag = tag;
        v.vehicleName = name;
        v.animModel = Go("Model", v.transform, typeof(Animator));
        v.highliter = Add<SelectRing>("Ring", v.transform);
        v.highliter.spriteRenderer = v.highliter.gameObject.AddComponent<SpriteRenderer>();
        v.puffEffect = v.upgradePuffEffect = Add<ParticleSystem>("Puff", v.transform);
        v.idleSound = v.moveSound = AudioClip.Create("Engine", 1);
        return v;
    }

    /// <summary>
    /// The airplane panel's action strip gets three service buttons in this order: persons out and
    /// persons in tied to stairs, and fuel tied to the fuel vehicle. A hangar button sits under its
    /// own wrapper, and the UI tests index the strip's buttons in this order.
    /// </summary>
    static SidePanelWrapper SidePanels()
    {
        var w = UI<SidePanelWrapper>("Side Panels", null);
        var ap = UI<AirplaneSidePanel>("Airplane Panel", w.transform);
        var strip = UI<AirplaneActionStrip>("Action Strip", ap.transform);
        UI<HorizontalLayoutGroup>("Row", strip.transform);
        Set(strip, "_btnsList", new List<sp_actionStripButton> { Strip<PersonsOutActionStripButton>("Persons Out", VT.Stairs),
            Strip<FuelActionStripButton>("Fuel", VT.Fuel), Strip<PersonsInActionStripButton>("Persons In", VT.Stairs) });
        Set(strip, "_hangarButtonWrapper", Go("Hangar", strip.transform, typeof(RectTransform)).transform);
        Set(strip, "_hangarButton", Strip<HangarActoinStripButton>("Hangar Button", VT.Fuel));
        var picker = UI<AirplaneOptionPicker>("Option Picker", ap.transform);
        UI<HorizontalLayoutGroup>("Row", picker.transform);
        // The picker's list holds the same option object three times.
        var option = Wire(UI<AirplaneOptionPickerButton>("Option", null));
        Set(picker, "btnsList", new List<sp_optionPickerButton> { option, option, option });
        Set(ap, "_actionStrip", Wire(strip));
        Set(ap, "_optionPicker", picker);
        Wire(ap);

        // The vehicle panel gets button, content and info blocks, each made by Block so that it
        // holds the panel in _sidePanel; the info block has two stars, matching the two upgrade
        // levels.
        var vp = UI<VehicleSidePanel>("Vehicle Panel", w.transform);
        Set(vp, "_buttonBlock", Block<vehicleButtonBlock>(vp));
        Set(vp, "_contentBlock", Block<vehicleContentBlock>(vp));
        var info = Block<vehicleInfoBlock>(vp);
        Set(info, "_stars", new List<Image> { UI<Image>("Star 1", info.transform), UI<Image>("Star 2", info.transform) });
        Set(vp, "_infoBlock", info);
        Wire(vp);
        return w;
    }

    static T Strip<T>(string name, VT type) where T : AirplaneActionStripButton
    {
        // A service button with an Image, a Button and a CanvasGroup, plus Icon and Overlay image
        // children; vehicleType names the vehicle kind it belongs to.
        var b = Go(name, null, typeof(RectTransform), typeof(Image), typeof(Button), typeof(CanvasGroup)).AddComponent<T>();
        UI<Image>("Icon", b.transform);
        UI<Image>("Overlay", b.transform);
        b.vehicleType = type;
        return Wire(b);
    }

    static T Block<T>(SidePanel panel) where T : MonoBehaviour
    {
        // The block object is named after its type and parented under the panel.
        var b = Wire(UI<T>(typeof(T).Name, panel.transform));
        Set(b, "_sidePanel", panel);
        return b;
    }

    static ModalsWrapper Modals()
    {
        // The vehicles modal gets the stairs tab and then the fuel tab, the order in which the UI
        // tests index tabContentsList. The buildings modal gets one tab with terminal, tower and
        // hangar details.
        var modals = Wire(UI<ModalsWrapper>("Modals", null));
        modals.vehiclesModal = Management("Vehicles", Vehicles<TabContentStair, TabContentDetailStair>("Stairs"), Vehicles<TabContentFuel, TabContentDetailFuel>("Fuel"));
        var b = UI<TabContentBuildings>("Buildings Tab", null);
        b.buttonItemPrefab = Wire(UI<TabButtonItemBuilding>("Building", null));
        b.contentDetailTerminal = Wire(UI<TabContentDetailTerminal>("Terminal Detail", null));
        b.contentDetailTower = Wire(UI<TabContentDetailTower>("Tower Detail", null));
        b.contentDetailHangar = Wire(UI<TabContentDetailHangar>("Hangar Detail", null));
        modals.buildingsModal = Management("Buildings", Wire(b));
        return modals;
    }

    static ManagementModal Management(string name, params TabContent[] tabs)
    {
        // Each management modal gets its own tab, purchase and upgrade button prefabs, a star
        // prefab, a white starNormalColor, a black startDisableColor, and the given tabs as its
        // content list.
        var m = UI<ManagementModal>(name, null);
        m.tabPrefab = Wire(UI<Tab>("Tab", null));
        m.purchaseButtonPrefab = Wire(UI<TabButtonPurchaseVehicle>("Buy", null));
        m.upgradeButtonPrefab = Wire(UI<TabButtonUpgrade>("Upgrade", null));
        m.starPrefab = UI<Image>("Star", null);
        m.starNormalColor = Color.white;
        m.startDisableColor = Color.black;
        m.tabContentsList = new List<TabContent>(tabs);
        return Wire(m);
    }

    static T Vehicles<T, D>(string name) where T : TabContentVehicle where D : TabContentDetailVehicle
    {
        // A vehicle tab with its detail view, item button prefab and focus button, with the first
        // two named after the tab.
        var c = UI<T>(name + " Tab", null);
        c.tabContentDetail = Wire(UI<D>(name + " Detail", null));
        c.buttonItemPrefab = Wire(UI<TabButtonItemVehicle>(name, null));
        c.buttonFocusVehicle = Wire(UI<TabButtonFocusVehicle>("Focus", null));
        return Wire(c);
    }

    // A serialized field the scene's wiring sets, private ones included.
    static FieldInfo Field(object o, string name)
    {
        // Walks up from the runtime type with DeclaredOnly, because GetField on a derived type
        // doesn't return a private field declared on a base class; the first match from the most
        // derived class wins.
        for (var t = o.GetType(); t != null; t = t.BaseType)
            if (t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f) return f;
        // If no class in the chain declares the name, the exception names the runtime type and the
        // field.
        throw new MissingFieldException(o.GetType().Name, name);
    }
    public static void Set(object o, string field, object value) => Field(o, field).SetValue(o, value);
    /// <summary>
    /// The cast throws when the field's value isn't a T.
    /// </summary>
    public static T Get<T>(object o, string field) => (T)Field(o, field).GetValue(o);
}
