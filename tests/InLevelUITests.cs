/*
 * Checks the in-level game UI built by InLevelScreen: the canvas and its modal bar, airplane
 * cards, the airplane and vehicle side panels, the service strip and vehicle picker, the
 * management modals, taps on the world, messages and the info banner. Each test resets GameLoop,
 * loads a level through Load or InLevelScreen, and moves the loop on by frames or seconds between
 * actions. State is read from singletons such as GameUICanvas.instance and
 * AirportManager.instance. It is also read from serialized fields reached by name through
 * InLevelScreen.Get, so a renamed field fails with MissingFieldException.
 */
using System.Collections.Generic;
using System.Linq;
using UI.Canvas.GameUI;
using UI.Modals;
using UI.SidePanel;
using UI.SidePanel.AirplaneSidePanel;
using UI.SidePanel.VehicleSidePanel;
using UI.Tabs.Buttons;
using UI.Tabs.TabContentDetails;
using UI.Tabs.TabContents;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Start = AirplanesManager.AirplaneStartState;
using Look = UI.SidePanel.sp_actionStripButton.state;

public class InLevelUITests
{
    static GameUICanvas Canvas => GameUICanvas.instance;
    /// <summary>
    /// F and the helpers after it read a serialized field by name: Txt gives a Text's string, Pic
    /// gives a sprite's name, and On says whether the field's own object is active.
    /// </summary>
    static T F<T>(object o, string field) => InLevelScreen.Get<T>(o, field);
    static string Txt(object o, string field) => F<Text>(o, field).text;
    static string Pic(object o, string field) => F<Image>(o, field).sprite.name;
    static bool On(object o, string field) => F<Component>(o, field).gameObject.activeSelf;
    static string Label(Button b) => b.GetComponentInChildren<Text>().text;
    /// <summary>
    /// A component counts as shown only when it is active in the hierarchy and at full scale, so
    /// one still scaled down or up doesn't count.
    /// </summary>
    static bool Shown(Component c) => c.gameObject.activeInHierarchy && c.transform.localScale == Vector3.one;
    /// <summary>
    /// Finds an active airplane by its call sign, or returns null when none has it.
    /// </summary>
    static Airplane Plane(string callSign) => AirportManager.instance.ActiveAirplanesList.Find(a => a.callSign == callSign);
    static List<VehicleController> Stairs => VehiclesManager.instance.stairsVehiclesList;
    static int Money => GameManager.instance.Money;

    static void Press(string button)
    {
        // The named button must be found and pressed, and then ten frames pass so that opening and
        // closing can finish.
        Assert.True(GameLoop.Press(button));
        GameLoop.Frames(10);
    }

    // A tap on the world point through the main camera: the button goes down in one frame and up in the next.
    static void Tap(Vector3 point)
    {
        Input.Click(Camera.main.WorldToScreenPoint(point));
        GameLoop.Frames(2);
    }
    static void Tap(Component at) => Tap(at.transform.position);

    // Opens, closes and opens again in the next frame (60 a second).
    static void Toggle(System.Action click)
    {
        click();
        GameLoop.Frames(10);
        click();
        GameLoop.Frame(1f / 60);
        click();
        GameLoop.Frames(10);
    }

    static Gate Gate2()
    {
        // A second gate at (20, 0, 40) with a trigger collider, the Gate tag and a Highlight
        // sprite child; the tests add it in the load callback so it exists along with the rest of
        // the screen.
        var gate2 = Level.Add<Gate>("Gate 2");
        gate2.transform.position = new Vector3(20, 0, 40);
        gate2.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        gate2.tag = "Gate";
        Level.Add<SpriteRenderer>("Highlight", gate2.transform);
        return gate2;
    }

    static void Load(System.Action more, params (Start state, string callSign)[] starts)
    {
        // Starts are added in the order given, then an airplane named OK-E is always added in wave
        // 1, and one frame runs after loading.
        var data = InLevelScreen.Data();
        foreach (var (state, callSign) in starts) data.AddStart(state, callSign);
        data.AddWave(1, "OK-E");
        InLevelScreen.Load(data, more);
        GameLoop.Frame();
    }

    [Fact]
    public void CanvasBuildsItsChildrenOnceAndTheBarOpensTheModals()
    {
        // Two canvases share the same children list. Every child ends up under
        // GameUICanvas.instance while the second canvas stays empty, so only one canvas builds
        // them.
        GameLoop.Reset();
        GameUICanvas second = null;
        Level.Load(Level.NewData(), 2, () =>
        {
            second = new GameObject("Game UI 2", typeof(UnityEngine.Canvas), typeof(CanvasScaler)).AddComponent<GameUICanvas>();
            second.ToInstantiate = new List<CanvasChild>(Level.Canvas.ToInstantiate);
        });
        Assert.All(Canvas.ToInstantiate, c => Assert.Same(Canvas.transform, c.transform.parent));
        Assert.Equal(0, second.transform.childCount);
        var modals = Canvas.modalsWrapper;
        // The vehicles button opens its modal with the background overlay, the buildings button
        // swaps to the buildings modal, and pressing the buildings button again closes that modal
        // and the overlay.
        Press("vehiclesButton");
        Assert.Equal((true, true), (Shown(modals.vehiclesModal), modals.bgOverlay.activeSelf));
        Press("buildingsButton");
        Assert.Equal((false, true), (Shown(modals.vehiclesModal), Shown(modals.buildingsModal)));
        Press("buildingsButton");
        Assert.Equal((false, false), (Shown(modals.buildingsModal), modals.bgOverlay.activeSelf));

        // In level 1, the vehicles button leaves its modal hidden.
        GameLoop.Reset();
        Level.Load(Level.NewData(), 1);
        Press("vehiclesButton");
        Assert.False(Shown(Canvas.modalsWrapper.vehiclesModal));

        GameLoop.Reset();
        // In level 4, the buildings modal stays closed while the level-4 script's
        // stopAllAirplaneActions is set, and it opens once the flag is cleared.
        Level.Load(Level.NewData(), 4, () => Level.Add<ScriptingManager>("Scripting").levelScripting = Level.Add<ScriptingLevel04>("Level 4"));
        ScriptingManager.instance.ScriptingLevel04.stopAllAirplaneActions = true;
        Press("buildingsButton");
        Assert.False(Shown(Canvas.modalsWrapper.buildingsModal));
        ScriptingManager.instance.ScriptingLevel04.stopAllAirplaneActions = false;
        Press("buildingsButton");
        Assert.True(Shown(Canvas.modalsWrapper.buildingsModal));
    }

    [Fact]
    public void AirplaneCardsSelectShowStateTurnRedAndGo()
    {
        GameLoop.Reset();
        Load(null, (Start.Handle, "OK-C"), (Start.WaitForTakeoff, "OK-D"));
        var (c, d) = (Plane("OK-C"), Plane("OK-D"));
        var (row, card, panel) = (Canvas.cardsWrapper.airplaneCardsWrapper, c.AirplaneCard, Canvas.sidePanelWrapper.airplaneSidePanel);
        Assert.Equal(new[] { c, d }, row.airplaneCardsList.Select(k => k.airplane));
        Assert.Equal(("OK-C", "$100", "gate", "takeoff"), (Txt(card, "_callSign"), Txt(card, "_state"), Pic(card, "_icon"), Pic(d.AirplaneCard, "_icon")));
        // After two seconds, OK-C's time is still under 60, and the timer fill is its time divided
        // by 120.
        GameLoop.Seconds(2);
        Assert.Equal((true, c.CurrentTime / 120), (c.CurrentTime < 60, F<Image>(card, "_timer").fillAmount));
        Assert.Equal("landing", Pic(Plane("OK-E").AirplaneCard, "_icon"));

        // The first activation selects OK-C and turns on its ring, the airplane panel and the blue
        // background; the second activation deselects it and shows the grey background.
        card.ActivateCard();
        GameLoop.Frames(10);
        Assert.Equal((c, true, true, true), (Airplane.ActiveAirplane, c.selectRing.gameObject.activeSelf, Shown(panel), On(card, "_blueBackground")));
        card.ActivateCard();
        GameLoop.Frames(10);
        Assert.Equal((false, false, false, true), ((bool)Airplane.ActiveAirplane, c.selectRing.gameObject.activeSelf, Shown(panel), On(card, "_greyBackground")));
        // Toggle's quick third click leaves the panel open, and so does selecting OK-D and then,
        // one 60th of a second later, OK-C again.
        Toggle(() => card.ActivateCard());
        Assert.True(Shown(panel));
        d.AirplaneCard.ActivateCard();
        GameLoop.Frame(1f / 60);
        card.ActivateCard();
        GameLoop.Frames(10);
        Assert.True(Shown(panel));

        // With OK-C deselected and its time set to 30, the card turns red instead of grey.
        card.ActivateCard();
        c.CurrentTime = 30;
        GameLoop.Frame();
        Assert.Equal((true, false), (On(card, "_redBackground"), On(card, "_greyBackground")));
        var dCard = d.AirplaneCard;
        // OK-D is confirmed and stepped in 0.1-second frames, at most 1000 of them (100 seconds),
        // until it reaches Takeoff. The next state removes its card, leaving OK-C and OK-E.
        d.airplaneController.ConfirmState();
        for (int i = 0; i < 1000 && d.AirplaneState != AirplanesManager.AirplaneState.Takeoff; i++) GameLoop.Frame(0.1f);
        d.avController.NextAirplaneState();
        GameLoop.Frame();
        Assert.False(dCard);
        Assert.Equal(2, row.airplaneCardsList.Count);
        var eCard = Plane("OK-E").AirplaneCard;
        // DestroySelf also takes the card off the row's list, and a destroyed Unity object
        // compares false.
        eCard.DestroySelf();
        GameLoop.Frame();
        Assert.Equal((false, 1), ((bool)eCard, row.airplaneCardsList.Count));
    }

    [Fact]
    public void AirplanePanelShowsTheAirplaneAndItsMainButtonFitsThePhase()
    {
        // OK-B waits for a gate. The panel shows its call sign, model, airline, destination and
        // flag, passengers out of 10 and fuel out of 60. The main button reads CHOOSE STAND, and a
        // click sets Level.Gate.isActive.
        GameLoop.Reset();
        Load(null, (Start.WaitForGate, "OK-B"), (Start.WaitForTakeoff, "OK-D"));
        var (b, d) = (Plane("OK-B"), Plane("OK-D"));
        var panel = Canvas.sidePanelWrapper.airplaneSidePanel;
        var main = F<Button>(panel, "_mainButton");
        b.AirplaneCard.ActivateCard();
        GameLoop.Frame();
        Assert.Equal(("OK-B", "Douglas DC-3", "Air", "Paris", "fr"), (Txt(panel, "_callSign"), Txt(panel, "_model"), Txt(panel, "_aeroline"), Txt(panel, "_destination"), Pic(panel, "_flag")));
        Assert.Equal(($"{b.currentPassengers}/10", $"{b.currentBaggage}/{b.currentBaggage}", $"{b.currentFuel}/60"), (Txt(panel, "_peopleText"), Txt(panel, "_baggageText"), Txt(panel, "_fuelText")));
        Assert.Equal(("CHOOSE STAND", true, false), (Label(main), main.interactable, Level.Gate.isActive));
        panel.MainButtonClick();
        Assert.True(Level.Gate.isActive);

        // With nothing being followed, OK-D's target image is blue; CameraTarget makes the
        // follower follow OK-D and turns the image orange.
        d.AirplaneCard.ActivateCard();
        CameraTargetFollower.instance.FollowingObject = null;
        GameLoop.Frame();
        Assert.Equal(("TAKE OFF", true, "blueTarget"), (Label(main), main.interactable, Pic(panel, "_targetCameraImage")));
        panel.CameraTarget();
        Assert.Equal((d.gameObject, "orangeTarget"), (CameraTargetFollower.instance.FollowingObject, Pic(panel, "_targetCameraImage")));

        // After a second, OK-E offers LAND. Landing it takes the runway, after which OK-D's TAKE
        // OFF button is expected to be disabled.
        GameLoop.Seconds(1);
        Plane("OK-E").AirplaneCard.ActivateCard();
        GameLoop.Frame();
        Assert.Equal(("LAND", true), (Label(main), main.interactable));
        panel.MainButtonClick();
        GameLoop.Frame();
        Assert.Equal(("LANDING", false), (Label(main), Level.Runway.isFree));
        d.AirplaneCard.ActivateCard();
        GameLoop.Frame();
        Assert.Equal(("TAKE OFF", false), (Label(main), main.interactable));
    }

    [Fact]
    public void ServiceStripAndPickerSendAndBuyVehicles()
    {
        // Toggle on the main button (HANDLING) shows the strip, and Toggle on its first button
        // shows the picker. Persons out is then active, fuel normal and persons in inactive.
        GameLoop.Reset();
        Load(null, (Start.Handle, "OK-C"));
        var c = Plane("OK-C");
        var panel = Canvas.sidePanelWrapper.airplaneSidePanel;
        var (strip, picker) = (F<AirplaneActionStrip>(panel, "_actionStrip"), F<AirplaneOptionPicker>(panel, "_optionPicker"));
        var buttons = strip.btnsList;
        Look[] Looks() => buttons.Select(x => x.buttonState).ToArray();
        c.AirplaneCard.ActivateCard();
        GameLoop.Frame();
        Assert.Equal("HANDLING", Label(F<Button>(panel, "_mainButton")));
        Toggle(panel.MainButtonClick);
        Toggle(buttons[0].Click);
        Assert.Equal((true, true), (Shown(strip), Shown(picker)));
        Assert.Equal(new[] { Look.active, Look.normal, Look.inactive }, Looks());
        // Clicks on the fuel button and then the persons-out button, 1/120 s apart, still end with
        // the picker shown.
        GameLoop.Frame(1f / 120);
        buttons[1].Click();
        GameLoop.Frame(1f / 120);
        buttons[0].Click();
        GameLoop.Frames(10);
        Assert.True(Shown(picker));

        // The picker's options are the first three stair vehicles: the bought one shows its normal
        // button, and the other two show their buy button at 100.
        var options = F<List<sp_optionPickerButton>>(picker, "btnsList").Cast<AirplaneOptionPickerButton>().ToList();
        string State(AirplaneOptionPickerButton o) => new[] { "_normalButton", "_buyButton", "_workingState" }.First(f => On(o, f));
        Assert.Equal(Stairs.Take(3), options.Select(o => o.vehicle));
        Assert.Equal(new[] { "_normalButton", "_buyButton", "_buyButton" }, options.Select(State));
        Assert.Equal("100 $", Txt(options[1], "_purchaseValue"));
        // Buying takes the price from the starting 1000, leaving 900, spawns that stair vehicle
        // and switches its option to the normal button.
        options[1].PurchaseVehicle();
        Assert.Equal((900, true, "_normalButton"), (Money, Stairs[1].spawned, State(options[1])));

        // Sending stairs 0 ties it to OK-C and starts persons out, and the strip and picker close.
        // Persons out shows working and the other two inactive, until isPersonsOut makes it done
        // and frees the others.
        options[0].SendVehicle();
        GameLoop.Frames(10);
        Assert.Equal((c, true, "_workingState"), (Stairs[0].airplane, c.airplaneController.isPersonsOutInProgress, State(options[0])));
        Assert.Equal((false, false), (Shown(strip), Shown(picker)));
        Assert.Equal(new[] { Look.working, Look.inactive, Look.inactive }, Looks());
        c.airplaneController.isPersonsOut = true;
        GameLoop.Frame();
        Assert.Equal(new[] { Look.done, Look.normal, Look.normal }, Looks());
    }

    [Fact]
    public void VehiclePanelActionsAndUpgrade()
    {
        // OK-C stands at the first gate and OK-D at gate 2, which Gate2 adds during loading.
        GameLoop.Reset();
        var data = InLevelScreen.Data();
        data.AddStart(Start.Handle, "OK-C");
        data.AddStart(Start.Handle, "OK-D", gateID: 2);
        InLevelScreen.Load(data, () => Gate2());
        GameLoop.Frame();
        var (c, d, stairs) = (Plane("OK-C"), Plane("OK-D"), Stairs[0]);
        var panel = Canvas.sidePanelWrapper.vehicleSidePanel;
        var (info, content, buttons) = (F<vehicleInfoBlock>(panel, "_infoBlock"), F<vehicleContentBlock>(panel, "_contentBlock"), F<vehicleButtonBlock>(panel, "_buttonBlock"));
        var (one, two, upgrade) = (F<Button>(content, "ButtonOne"), F<Button>(content, "ButtonTwo"), F<Button>(buttons, "_upgradeButton"));
        var stars = F<List<Image>>(info, "_stars");
        // Tapping the stairs selects them: a level-1 render, Idle, and a $ 150 upgrade price. The
        // first star is white and the second grey and partly transparent, and the first content
        // button is hidden for stairs.
        Tap(stairs);
        GameLoop.Frames(10);
        Assert.Equal((stairs, true, true), (VehicleController.ActiveVehicle, Shown(panel), stairs.highliter.gameObject.activeSelf));
        Assert.Equal(("Stairs 1", "Idle", "$ 150"), (Pic(info, "_vehicleRender"), Txt(info, "_state"), Txt(buttons, "_price")));
        Assert.Equal(new[] { Color.white, new Color(0.5f, 0.5f, 0.5f, 0.6f) }, stars.Select(s => s.color));
        Assert.Equal((false, true, true, true), (one.gameObject.activeSelf, two.gameObject.activeSelf, two.interactable, upgrade.interactable));

        // ButtonTwo switches handling mode on and off: after two calls no airplane is marked, and
        // after a third both OK-C and OK-D are enabled with their rings shown.
        content.ButtonTwoCallback();
        content.ButtonTwoCallback();
        Assert.False(c.EnabledForHandlingFromVehicle || c.selectRing.gameObject.activeSelf);
        content.ButtonTwoCallback();
        Assert.All(new[] { c, d }, a => Assert.True(a.EnabledForHandlingFromVehicle && a.selectRing.gameObject.activeSelf));
        // Tapping OK-C in that mode sends the stairs to it, starts persons out and clears the
        // marks, with the stairs still the active vehicle. The next frame shows Working and
        // disables ButtonTwo.
        Tap(c);
        Assert.Equal((c, true, stairs), (stairs.airplane, c.airplaneController.isPersonsOutInProgress, VehicleController.ActiveVehicle));
        Assert.All(new[] { c, d }, a => Assert.False(a.EnabledForHandlingFromVehicle || a.selectRing.gameObject.activeSelf));
        GameLoop.Frame();
        Assert.Equal(("Working", false), (Txt(info, "_state"), two.interactable));
        // The upgrade costs 150, taking money from 1000 to 850. At level 2 the render is Stairs 2,
        // the price reads MAX, the button is disabled and both stars are white.
        buttons.PurchaseVehicle();
        GameLoop.Frames(2);
        Assert.Equal((2, 850, "Stairs 2", "MAX", false), (stairs.level, Money, Pic(info, "_vehicleRender"), Txt(buttons, "_price"), upgrade.interactable));
        Assert.All(stars, s => Assert.Equal(Color.white, s.color));
        // Tapping an airplane selects it and clears the active vehicle.
        Tap(d);
        Assert.Equal((d, false), (Airplane.ActiveAirplane, (bool)VehicleController.ActiveVehicle));

        // the fuel truck back from serving an airplane, with 10 of its 40 units left (its trips are the vehicles' jobs)
        var fuel = (FuelVehicle)VehiclesManager.instance.fuelVehiclesList[0];
        // Button one on the fuel truck shows the 10/40 load; its callback sends the truck to
        // refuel and disables the button.
        fuel.IsRefueling = false;
        fuel.fuelCurrentCapacity = 10;
        Tap(fuel);
        GameLoop.Frame();
        Assert.Equal((fuel, true, true, "10/40"), (VehicleController.ActiveVehicle, one.gameObject.activeSelf, one.interactable, Txt(info, "_cap")));
        content.ButtonOneCallback();
        GameLoop.Frame();
        Assert.Equal((true, FuelVehicle.FuelState.SendToRefuel, false), (fuel.IsRefueling, fuel.fuelState, one.interactable));
    }

    [Fact]
    public void ManagementModalsBuyUpgradeAndFocus()
    {
        // With 2000 to spend, the stairs tab lists all four stairs with only the bought one shown,
        // plus a $ 100 purchase button for each of the other three. Clicking the fuel tab switches
        // tabs and lists the fuel vehicles.
        GameLoop.Reset();
        Load(null);
        GameManager.instance.Money = 2000;
        var modal = (ManagementModal)Canvas.modalsWrapper.vehiclesModal;
        var (tab, fuelTab) = ((TabContentVehicle)modal.tabContentsList[0], modal.tabContentsList[1]);
        var items = tab.itemButtonsList;
        VehicleController Vehicle(TabButtonItem b) => ((TabButtonItemVehicle)b).vehicle;
        Press("vehiclesButton");
        Assert.Equal(Stairs, items.Select(Vehicle));
        Assert.Equal(new[] { true, false, false, false }, items.Select(b => b.gameObject.activeSelf));
        var buy = tab.horizontalLG.GetComponentsInChildren<TabButtonPurchaseVehicle>();
        Assert.Equal(Stairs.Skip(1), buy.Select(b => b.vehicle));
        Assert.Equal("$ 100", buy[0].priceText.text);
        fuelTab.tab.button.onClick.Invoke();
        Assert.Equal((false, true), (tab.isActiveAndEnabled, fuelTab.isActiveAndEnabled));
        Assert.Equal(VehiclesManager.instance.fuelVehiclesList, fuelTab.itemButtonsList.Select(Vehicle));
        tab.tab.button.onClick.Invoke();

        // Buying through the tab costs 100 (2000 to 1900), shows the item and destroys its
        // purchase button. Clicking the item opens its detail with a $ 150 upgrade and an arrow on
        // the item.
        buy[0].button.onClick.Invoke();
        GameLoop.Frame();
        Assert.Equal((1900, true, true, false), (Money, Stairs[1].spawned, items[1].gameObject.activeSelf, (bool)buy[0]));
        items[1].button.onClick.Invoke();
        var (detail, upgrade) = (tab.tabContentDetail, tab.tabContentDetail.upgradeButton);
        Assert.Equal(("Stairs", "$ 150", true), (detail.nameText.text, upgrade.priceText.text, items[1].arrow.gameObject.activeSelf));
        // The upgrade takes money to 1750, the level to 2 and the icon to Stairs 2, and it turns
        // every star on the item and in the detail white.
        upgrade.button.onClick.Invoke();
        Assert.Equal((2, 1750, "MAX", false, "Stairs 2"), (Stairs[1].level, Money, upgrade.priceText.text, upgrade.button.interactable, items[1].iconImage.sprite.name));
        Assert.All(items[1].starsHorizontalLG.GetComponentsInChildren<Image>().Concat(detail.starsList), s => Assert.Equal(Color.white, s.color));
        // Focus makes the follower follow the vehicle's model, selects the vehicle and closes the
        // modal.
        tab.buttonFocusVehicle.button.onClick.Invoke();
        GameLoop.Frames(10);
        Assert.Equal((Stairs[1].animModel, Stairs[1], false), (CameraTargetFollower.instance.FollowingObject, VehicleController.ActiveVehicle, Shown(modal)));

        // one bought elsewhere shows its item when the modal opens again
        Stairs[2].PurchaseVehicle();
        Press("vehiclesButton");
        Assert.Equal((true, false), (items[2].gameObject.activeSelf, (bool)buy[1]));

        // Each building item opens only its own detail, whose upgrade button is then clicked. The
        // three upgrades together cost 800 (1750 to 950), and the hangar shows its level-2
        // capacity of 2.
        Press("buildingsButton");
        var buildings = (TabContentBuildings)((ManagementModal)Canvas.modalsWrapper.buildingsModal).tabContentsList[0];
        var airport = AirportManager.instance;
        Assert.Equal(new Building[] { airport.terminal, airport.tower, airport.hangar }, buildings.itemButtonsList.Select(b => ((TabButtonItemBuilding)b).building));
        var details = new TabContentDetailBuilding[] { buildings.contentDetailTerminal, buildings.contentDetailTower, buildings.contentDetailHangar };
        for (int i = 0; i < 3; i++)
        {
            buildings.itemButtonsList[i].button.onClick.Invoke();
            Assert.Equal(new[] { i == 0, i == 1, i == 2 }, details.Select(x => x.gameObject.activeSelf));
            details[i].upgradeButton.button.onClick.Invoke();
        }
        Assert.Equal((2, 2, 2, 950), (airport.terminal.level, airport.tower.level, airport.hangar.level, Money));
        Assert.Equal(("40", "8.0x", "2"), (buildings.contentDetailTerminal.maxText.text, buildings.contentDetailTower.upgradeStatsText.text, buildings.contentDetailHangar.maxText.text));
        // Closing the modal hides every building detail.
        Press("closeButton");
        Assert.All(details, x => Assert.False(x.gameObject.activeSelf));
    }

    [Fact]
    public void VehicleButtonsRefreshAlsoAfterTheModalGaveWay()
    {
        // The vehicles modal opens and then gives way to the buildings modal, which closes. A
        // stair vehicle bought while no modal is open still shows as an item when the vehicles
        // modal reopens, and purchase buttons remain only for stairs 2 and 3.
        GameLoop.Reset();
        Load(null);
        var tab = ((ManagementModal)Canvas.modalsWrapper.vehiclesModal).tabContentsList[0];
        foreach (var button in new[] { "vehiclesButton", "buildingsButton", "buildingsButton" }) Press(button);
        Stairs[1].PurchaseVehicle();
        Press("vehiclesButton");
        Assert.True(tab.itemButtonsList[1].gameObject.activeSelf);
        Assert.Equal(Stairs.Skip(2), tab.horizontalLG.GetComponentsInChildren<TabButtonPurchaseVehicle>().Select(b => b.vehicle));
    }

    [Fact]
    public void TapsOnTheWorldSelectSendAndDeselect()
    {
        // Tapping OK-C selects it; with OK-B selected but no gate choice under way, tapping gate 2
        // only deselects.
        GameLoop.Reset();
        Gate gate2 = null;
        Load(() => gate2 = Gate2(), (Start.Handle, "OK-C"), (Start.WaitForGate, "OK-B"));
        var (b, c, stairs) = (Plane("OK-B"), Plane("OK-C"), Stairs[0]);
        var (airplanePanel, vehiclePanel) = (Canvas.sidePanelWrapper.airplaneSidePanel, Canvas.sidePanelWrapper.vehicleSidePanel);
        Tap(c);
        GameLoop.Frames(10);
        Assert.Equal((c, true, true), (Airplane.ActiveAirplane, c.selectRing.gameObject.activeSelf, Shown(airplanePanel)));
        b.AirplaneCard.ActivateCard();
        Tap(gate2);
        Assert.False(Airplane.ActiveAirplane);
        // The main button starts gate choice, with Level.Gate inactive and gate 2 active. Tapping
        // gate 2 assigns it to OK-B, marks it taken and keeps OK-B selected, and within five
        // frames OK-B moves from holding to the gate.
        b.AirplaneCard.ActivateCard();
        airplanePanel.MainButtonClick();
        Assert.Equal((false, true), (Level.Gate.isActive, gate2.isActive));
        Tap(gate2);
        Assert.Equal((gate2, false, false, b), (b.gate, gate2.isFree, gate2.isActive, Airplane.ActiveAirplane));
        GameLoop.Frames(5);
        Assert.Equal(AirplanesManager.AirplaneState.MoveFromHoldingToGate, b.AirplaneState);

        // Selecting the stairs swaps the airplane panel for the vehicle panel and deselects the
        // airplane; tapping OK-C swaps them back.
        Tap(stairs);
        GameLoop.Frames(10);
        Assert.Equal((stairs, false, true, false), (VehicleController.ActiveVehicle, (bool)Airplane.ActiveAirplane, Shown(vehiclePanel), Shown(airplanePanel)));
        Tap(c);
        GameLoop.Frames(10);
        Assert.Equal((c, false, false, true), (Airplane.ActiveAirplane, (bool)VehicleController.ActiveVehicle, Shown(vehiclePanel), Shown(airplanePanel)));
        // A tap on bare ground at (-40, 0, 30) clears the vehicle and hides its panel.
        Tap(stairs);
        Tap(new Vector3(-40, 0, 30));
        GameLoop.Frames(10);
        Assert.Equal((false, false), ((bool)VehicleController.ActiveVehicle, Shown(vehiclePanel)));
    }

    [Fact]
    public void MessagesAndBannersShow()
    {
        // The message panel gets two message fields from maxMessages 2, and the info banner gets
        // one child per banner type; the stairs banner gets two star canvas groups.
        GameLoop.Reset();
        MessagePanel messages = null;
        InfoBanner banner = null;
        Load(() =>
        {
            messages = Level.UI<MessagePanel>("Messages", null);
            messages.maxMessages = 2;
            messages.msgPrefab = GameLoop.Asset(() => Level.Go("Message", null, typeof(RectTransform), typeof(Text), typeof(Animator)).AddComponent<MessageText>());
            banner = Level.Wire(Level.UI<InfoBanner>("Info", null));
            foreach (var t in new[] { typeof(ActiveAirplaneBanner), typeof(ActiveFuelVehicleBanner), typeof(ActiveStairsVehicleBanner), typeof(ActiveBaggageVehicleBanner),
                typeof(ActiveBusVehicleBanner), typeof(ActiveTerminalBuildingBanner), typeof(ActiveTowerBuildingBanner), typeof(ActiveHangarBuildingBanner) })
                Level.Wire((Component)Level.Go(t.Name, banner.activeObjectWrapper.transform, typeof(RectTransform)).AddComponent(t));
            var stairsBanner = banner.activeObjectWrapper.GetComponentInChildren<ActiveStairsVehicleBanner>(true);
            stairsBanner.stars = new List<CanvasGroup> { Level.UI<CanvasGroup>("Star 1", stairsBanner.transform), Level.UI<CanvasGroup>("Star 2", stairsBanner.transform) };
        }, (Start.Handle, "OK-C"));
        var fields = messages.GetComponentsInChildren<MessageText>(true);
        Text Text(int i) => fields[i].GetComponent<Text>();
        Assert.Equal((2, false), (fields.Length, fields.Any(f => f.IsActive)));
        // Info messages are blue and warnings orange. A third message, with both fields busy,
        // reuses the first field and moves it to sibling index 1, after the other field.
        messages.ShowInfo("Hello");
        messages.ShowWarning("Careful");
        Assert.Equal(("Hello", Color.blue, "Careful", (Color)new Color32(244, 161, 66, 255)), (Text(0).text, Text(0).color, Text(1).text, Text(1).color));
        messages.ShowError("Oops");
        Assert.Equal(("Oops", Color.red, 1), (Text(0).text, Text(0).color, fields[0].transform.GetSiblingIndex()));
        // MessageDone frees a field, and the next message takes it.
        fields[1].MessageDone();
        Assert.False(fields[1].IsActive);
        messages.ShowInfo("Again");
        Assert.Equal(("Again", true), (Text(1).text, fields[1].IsActive));

        var c = Plane("OK-C");
        // The banner starts with money 1000, an airplane maximum of 2 with the wave's airplane
        // index as the current count, and terminal capacity texts of 30 and 20.
        Assert.Equal(("1000", "2", $"{WavesManager.instance.AirplaneIndex}", "30", "20"), (banner.MoneyText.text, banner.AirplanesTextMax.text, banner.AirplanesTextCurr.text, banner.TerminalToAirplaneCapMax.text, banner.TerminalToAirplaneCapCurr.text));
        Assert.False(banner.activeAirplane.gameObject.activeSelf || banner.activeStairs.gameObject.activeSelf);
        // Money set to 1500 shows on the next frame. With OK-C selected and the airplane banner
        // toggled, the banner shows the name with its model, passengers of 10 and fuel of 60. The
        // green timer is at TimerPerc / 100 and the white timer at the rest.
        GameManager.instance.Money = 1500;
        c.AirplaneCard.ActivateCard();
        banner.ToggleActiveAirplane();
        GameLoop.Frame();
        var ab = banner.activeAirplane;
        Assert.Equal(("1500", "OK-C (DC3)", $"{c.currentPassengers}", "10", $"{c.currentFuel}", "60"), (banner.MoneyText.text, ab.AirplaneNameText.text, ab.CurrentPassengersText.text, ab.MaxPassengersText.text, ab.CurrentFuelText.text, ab.MaxFuelText.text));
        Assert.Equal((c.TimerPerc / 100, 1 - c.TimerPerc / 100), (ab.GreenTimer.fillAmount, ab.WhiteTimer.fillAmount));
        // Deselecting OK-C hides the airplane banner.
        c.AirplaneCard.ActivateCard();
        GameLoop.Frame();
        Assert.False(ab.gameObject.activeSelf);

        // For level-1 stairs, the first star is opaque and the second is at half alpha.
        banner.activeStairs.gameObject.SetActive(true);
        VehicleController.ActiveVehicle = Stairs[0];
        GameLoop.Frame();
        Assert.Equal(new[] { 1f, 0.5f }, banner.activeStairs.stars.Select(s => s.alpha));
    }
}
