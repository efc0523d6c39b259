using System.Collections.Generic;
using System.Linq;
using UI.Canvas.GameUI;
using UI.Cards;
using UI.SidePanel;
using UI.SidePanel.AirplaneSidePanel;
using UI.Tabs.Buttons;
using UI.Tabs.TabContentDetails;
using UI.Tabs.TabContents;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Start = AirplanesManager.AirplaneStartState;
using S = AirplanesManager.AirplaneState;
using Look = UI.SidePanel.sp_actionStripButton.state;

public class InLevelUITests
{
    static GameUICanvas Canvas => GameUICanvas.instance;
    static T F<T>(object o, string field) => InLevelScreen.Get<T>(o, field);
    static Airplane Plane(string callSign) => AirportManager.instance.ActiveAirplanesList.Find(a => a.callSign == callSign);
    static string Label(Button b) => b.GetComponentInChildren<Text>().text;
    static bool Shown(Component c) => c.gameObject.activeInHierarchy && c.transform.localScale == Vector3.one;
    // A tap on the world point through the main camera: the button goes down in one frame and up in the next.
    static void Tap(Vector3 point)
    {
        Input.Click(Camera.main.WorldToScreenPoint(point));
        GameLoop.Frames(2);
    }

    [Fact]
    public void CanvasBuildsItsChildrenOnceAndTheStatusBarOpensTheModalsButNotOnLevel1NorInAScriptedStop()
    {
        GameLoop.Reset();
        GameUICanvas second = null;
        Level.Load(Level.NewData(), 2, () =>
        {
            second = new GameObject("Game UI 2", typeof(UnityEngine.Canvas), typeof(CanvasScaler)).AddComponent<GameUICanvas>();
            second.ToInstantiate = new List<CanvasChild>(Level.Canvas.ToInstantiate);
        });

        Assert.Same(Level.Canvas, Canvas);
        Assert.Equal(5, Canvas.transform.childCount);
        Assert.All(Canvas.ToInstantiate, c => Assert.Same(Canvas.transform, c.transform.parent));
        Assert.Equal(0, second.transform.childCount);
        var modals = Canvas.modalsWrapper;
        Assert.True(GameLoop.Press("vehiclesButton"));
        GameLoop.Frames(10);
        Assert.Equal((Vector3.one, true), (modals.vehiclesModal.transform.localScale, modals.bgOverlay.activeSelf));
        Assert.True(GameLoop.Press("buildingsButton"));
        GameLoop.Frames(10);
        Assert.Equal((Vector3.zero, Vector3.one), (modals.vehiclesModal.transform.localScale, modals.buildingsModal.transform.localScale));
        Assert.True(GameLoop.Press("buildingsButton"));
        GameLoop.Frames(10);
        Assert.Equal((Vector3.zero, false), (modals.buildingsModal.transform.localScale, modals.bgOverlay.activeSelf));

        GameLoop.Reset();
        Level.Load(Level.NewData(), 1);
        Assert.True(GameLoop.Press("vehiclesButton"));
        GameLoop.Frames(10);
        Assert.Equal(Vector3.zero, Canvas.modalsWrapper.vehiclesModal.transform.localScale);

        GameLoop.Reset();
        Level.Load(Level.NewData(), 4, () => Level.Add<ScriptingManager>("Scripting").levelScripting = Level.Add<ScriptingLevel04>("Level 4"));
        ScriptingManager.instance.ScriptingLevel04.stopAllAirplaneActions = true;
        Assert.True(GameLoop.Press("buildingsButton"));
        GameLoop.Frames(10);
        Assert.Equal(Vector3.zero, Canvas.modalsWrapper.buildingsModal.transform.localScale);
        ScriptingManager.instance.ScriptingLevel04.stopAllAirplaneActions = false;
        Assert.True(GameLoop.Press("buildingsButton"));
        GameLoop.Frames(10);
        Assert.Equal(Vector3.one, Canvas.modalsWrapper.buildingsModal.transform.localScale);
    }

    [Fact]
    public void EachAirplaneHasACardThatSelectsItAndShowsRewardPhaseAndTimeTurnsRedAndGoesWhenItLeaves()
    {
        GameLoop.Reset();
        var data = InLevelScreen.Data();
        data.AddStart(Start.Handle, "OK-C");
        data.AddStart(Start.WaitForTakeoff, "OK-D");
        InLevelScreen.Load(data);
        GameLoop.Frame();

        var (c, d) = (Plane("OK-C"), Plane("OK-D"));
        var row = Canvas.cardsWrapper.airplaneCardsWrapper;
        var card = c.AirplaneCard;
        Assert.Equal(new[] { c, d }, row.airplaneCardsList.Select(k => k.airplane));
        Assert.Same(row.transform, card.transform.parent);
        Assert.Equal(("OK-C", "$100", "gate"), (F<Text>(card, "_callSign").text, F<Text>(card, "_state").text, F<Image>(card, "_icon").sprite.name));
        Assert.Equal("takeoff", F<Image>(d.AirplaneCard, "_icon").sprite.name);
        GameLoop.Seconds(2);
        Assert.Equal(c.CurrentTime / 120, F<Image>(card, "_timer").fillAmount);
        Assert.True(c.CurrentTime < 60);

        var panel = Canvas.sidePanelWrapper.airplaneSidePanel;
        card.ActivateCard();
        GameLoop.Frames(10);
        Assert.Equal((c, true, true), (Airplane.ActiveAirplane, c.selectRing.gameObject.activeSelf, Shown(panel)));
        Assert.True(F<Image>(card, "_blueBackground").gameObject.activeSelf);
        card.ActivateCard();
        GameLoop.Frames(10);
        Assert.Equal((false, false, true), (Airplane.ActiveAirplane, Shown(panel), F<Image>(card, "_greyBackground").gameObject.activeSelf));
        // closing and opening again in the next frame (60 a second) leaves the panel shown
        card.ActivateCard();
        GameLoop.Frames(10);
        card.ActivateCard();
        GameLoop.Frame(1f / 60);
        card.ActivateCard();
        GameLoop.Frames(10);
        Assert.True(Shown(panel));

        card.ActivateCard();
        c.CurrentTime = 30;
        GameLoop.Frame();
        Assert.Equal((true, false), (F<Image>(card, "_redBackground").gameObject.activeSelf, F<Image>(card, "_greyBackground").gameObject.activeSelf));
        var dCard = d.AirplaneCard;
        d.airplaneController.ConfirmState();
        for (int i = 0; i < 1000 && d.AirplaneState != S.Takeoff; i++) GameLoop.Frame(0.1f);
        d.avController.NextAirplaneState();
        GameLoop.Frame();
        Assert.False(dCard);
        Assert.Equal(new[] { card }, row.airplaneCardsList);
    }

    [Fact]
    public void AirplanePanelShowsTheSelectedAirplaneAndItsMainButtonDoesWhatThePhaseNeeds()
    {
        GameLoop.Reset();
        var data = InLevelScreen.Data();
        data.AddStart(Start.WaitForGate, "OK-B");
        data.AddStart(Start.WaitForTakeoff, "OK-D");
        data.AddWave(1, "OK-E");
        InLevelScreen.Load(data);

        var (b, d) = (Plane("OK-B"), Plane("OK-D"));
        var panel = Canvas.sidePanelWrapper.airplaneSidePanel;
        var main = F<Button>(panel, "_mainButton");
        string Text(string field) => F<Text>(panel, field).text;
        b.AirplaneCard.ActivateCard();
        GameLoop.Frame();
        Assert.Equal(("OK-B", "Douglas DC-3", "Air", "Paris", "fr"), (Text("_callSign"), Text("_model"), Text("_aeroline"), Text("_destination"), F<Image>(panel, "_flag").sprite.name));
        Assert.Equal(($"{b.currentPassengers}/10", $"{b.currentBaggage}/{b.currentBaggage}", $"{b.currentFuel}/60"), (Text("_peopleText"), Text("_baggageText"), Text("_fuelText")));
        Assert.Equal(("CHOOSE STAND", true, false), (Label(main), main.interactable, Level.Gate.isActive));
        panel.MainButtonClick();
        Assert.True(Level.Gate.isActive);

        d.AirplaneCard.ActivateCard();
        GameLoop.Frame();
        Assert.Equal(("TAKE OFF", true, "60/60"), (Label(main), main.interactable, Text("_fuelText")));
        CameraTargetFollower.instance.FollowingObject = null;
        GameLoop.Frame();
        Assert.Equal("blueTarget", F<Image>(panel, "_targetCameraImage").sprite.name);
        panel.CameraTarget();
        Assert.Equal((d.gameObject, "orangeTarget"), (CameraTargetFollower.instance.FollowingObject, F<Image>(panel, "_targetCameraImage").sprite.name));

        GameLoop.Seconds(1);
        var e = Plane("OK-E");
        e.AirplaneCard.ActivateCard();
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
    public void ServiceStripShowsEachServiceAndItsPickerListsSendsAndBuysVehicles()
    {
        GameLoop.Reset();
        var data = InLevelScreen.Data();
        data.AddStart(Start.Handle, "OK-C");
        InLevelScreen.Load(data);

        var c = Plane("OK-C");
        var panel = Canvas.sidePanelWrapper.airplaneSidePanel;
        var strip = F<AirplaneActionStrip>(panel, "_actionStrip");
        var picker = F<AirplaneOptionPicker>(panel, "_optionPicker");
        var buttons = strip.btnsList;
        c.AirplaneCard.ActivateCard();
        GameLoop.Frame();
        Assert.Equal("HANDLING", Label(F<Button>(panel, "_mainButton")));
        panel.MainButtonClick();
        GameLoop.Frames(10);
        panel.MainButtonClick();
        GameLoop.Frame(1f / 60);
        panel.MainButtonClick();
        GameLoop.Frames(10);
        Assert.True(Shown(strip));
        Assert.Equal(new[] { Look.normal, Look.normal, Look.normal, Look.inactive, Look.inactive }, buttons.Select(x => x.buttonState));

        buttons[0].Click();
        GameLoop.Frames(10);
        buttons[0].Click();
        GameLoop.Frame(1f / 60);
        buttons[0].Click();
        GameLoop.Frames(10);
        Assert.Equal((true, Look.active), (Shown(picker), buttons[0].buttonState));
        var options = F<List<sp_optionPickerButton>>(picker, "btnsList").Cast<AirplaneOptionPickerButton>().ToList();
        var stairs = VehiclesManager.instance.stairsVehiclesList;
        string State(AirplaneOptionPickerButton o) => new[] { "_normalButton", "_buyButton", "_workingState", "_inactiveState" }.First(f => F<RectTransform>(o, f).gameObject.activeSelf);
        Assert.Equal(stairs.Take(3), options.Select(o => o.vehicle));
        Assert.Equal(new[] { "_normalButton", "_buyButton", "_buyButton" }, options.Select(State));
        Assert.Equal("100 $", F<Text>(options[1], "_purchaseValue").text);
        options[1].PurchaseVehicle();
        Assert.Equal((900, true, "_normalButton"), (GameManager.instance.Money, stairs[1].spawned, State(options[1])));

        options[0].SendVehicle();
        GameLoop.Frames(10);
        Assert.Equal((c, true), (stairs[0].airplane, c.airplaneController.isPersonsOutInProgress));
        Assert.Equal((false, false, "_workingState"), (Shown(strip), Shown(picker), State(options[0])));
        Assert.Equal(new[] { Look.working, Look.inactive, Look.inactive, Look.inactive, Look.inactive }, buttons.Select(x => x.buttonState));
        c.airplaneController.isPersonsOut = true;
        GameLoop.Frame();
        Assert.Equal(new[] { Look.done, Look.normal, Look.normal, Look.normal, Look.inactive }, buttons.Select(x => x.buttonState));
    }

    [Fact]
    public void VehiclePanelShowsTheVehicleLightsTheAirplanesItCanServeStartsOnATapRefillsAndUpgrades()
    {
        GameLoop.Reset();
        var data = InLevelScreen.Data();
        data.AddStart(Start.Handle, "OK-C");
        InLevelScreen.Load(data);
        GameLoop.Frame();

        var c = Plane("OK-C");
        var stairs = VehiclesManager.instance.stairsVehiclesList[0];
        var panel = Canvas.sidePanelWrapper.vehicleSidePanel;
        var (info, content, buttons) = (F<UI.SidePanel.VehicleSidePanel.vehicleInfoBlock>(panel, "_infoBlock"), F<UI.SidePanel.VehicleSidePanel.vehicleContentBlock>(panel, "_contentBlock"), F<UI.SidePanel.VehicleSidePanel.vehicleButtonBlock>(panel, "_buttonBlock"));
        var (one, two, upgrade) = (F<Button>(content, "ButtonOne"), F<Button>(content, "ButtonTwo"), F<Button>(buttons, "_upgradeButton"));
        var stars = F<List<Image>>(info, "_stars");
        Tap(stairs.transform.position);
        GameLoop.Frames(10);
        Assert.Equal((stairs, true, true), (VehicleController.ActiveVehicle, Shown(panel), stairs.highliter.gameObject.activeSelf));
        Assert.Equal(("Stairs 1", "Idle", "$ 150"), (F<Image>(info, "_vehicleRender").sprite.name, F<Text>(info, "_state").text, F<Text>(buttons, "_price").text));
        Assert.Equal(new Color[] { Color.white, new Color(0.5f, 0.5f, 0.5f, 0.6f) }, stars.Select(s => s.color));
        Assert.Equal((false, true, true, true), (one.gameObject.activeSelf, two.gameObject.activeSelf, two.interactable, upgrade.interactable));

        content.ButtonTwoCallback();
        Assert.Equal((true, true), (c.EnabledForHandlingFromVehicle, c.selectRing.gameObject.activeSelf));
        Tap(c.transform.position);
        Assert.Equal((c, true, stairs), (stairs.airplane, c.airplaneController.isPersonsOutInProgress, VehicleController.ActiveVehicle));
        GameLoop.Frame();
        Assert.Equal(("Working", false), (F<Text>(info, "_state").text, two.interactable));
        buttons.PurchaseVehicle();
        GameLoop.Frames(2);
        Assert.Equal((2, 850, "Stairs 2", "MAX", false), (stairs.level, GameManager.instance.Money, F<Image>(info, "_vehicleRender").sprite.name, F<Text>(buttons, "_price").text, upgrade.interactable));
        Assert.All(stars, s => Assert.Equal(Color.white, s.color));

        // the fuel truck back from serving an airplane, with 10 of its 40 units left (its trips are the vehicles' jobs)
        var fuel = (FuelVehicle)VehiclesManager.instance.fuelVehiclesList[0];
        fuel.IsRefueling = false;
        fuel.fuelCurrentCapacity = 10;
        Tap(fuel.transform.position);
        GameLoop.Frame();
        Assert.Equal((fuel, true, true, "10/40"), (VehicleController.ActiveVehicle, one.gameObject.activeSelf, one.interactable, F<Text>(info, "_cap").text));
        content.ButtonOneCallback();
        GameLoop.Frame();
        Assert.Equal((true, FuelVehicle.FuelState.SendToRefuel, false), (fuel.IsRefueling, fuel.fuelState, one.interactable));
    }

    [Fact]
    public void ManagementModalListsBuysSelectsUpgradesAndFocusesVehiclesAndUpgradesBuildings()
    {
        GameLoop.Reset();
        var data = InLevelScreen.Data();
        data.VariablesData.startMoney = 2000;
        InLevelScreen.Load(data);

        var modal = (UI.Modals.ManagementModal)Canvas.modalsWrapper.vehiclesModal;
        var (tab, fuelTab) = ((TabContentVehicle)modal.tabContentsList[0], modal.tabContentsList[1]);
        var stairs = VehiclesManager.instance.stairsVehiclesList;
        var items = tab.itemButtonsList;
        Assert.True(GameLoop.Press("vehiclesButton"));
        GameLoop.Frames(10);
        Assert.Equal((true, false), (tab.gameObject.activeSelf, fuelTab.gameObject.activeSelf));
        Assert.Equal(stairs, items.Select(b => ((TabButtonItemVehicle)b).vehicle));
        Assert.Equal(new[] { true, false, false, false }, items.Select(b => b.gameObject.activeSelf));
        var buy = tab.horizontalLG.GetComponentsInChildren<TabButtonPurchaseVehicle>();
        Assert.Equal(stairs.Skip(1), buy.Select(b => b.vehicle));
        Assert.All(buy, b => Assert.Equal("$ 100", b.priceText.text));
        fuelTab.tab.button.onClick.Invoke();
        Assert.Equal((false, true), (tab.gameObject.activeSelf, fuelTab.gameObject.activeSelf));
        Assert.Equal(VehiclesManager.instance.fuelVehiclesList, fuelTab.itemButtonsList.Select(b => ((TabButtonItemVehicle)b).vehicle));
        tab.tab.button.onClick.Invoke();

        buy[0].button.onClick.Invoke();
        GameLoop.Frame();
        Assert.Equal((1900, true, true, false), (GameManager.instance.Money, stairs[1].spawned, items[1].gameObject.activeSelf, (bool)buy[0]));
        items[1].button.onClick.Invoke();
        var detail = tab.tabContentDetail;
        Assert.Equal(("Stairs", "$ 150", true, false), (detail.nameText.text, detail.upgradeButton.priceText.text, items[1].arrow.gameObject.activeSelf, items[0].arrow.gameObject.activeSelf));
        detail.upgradeButton.button.onClick.Invoke();
        Assert.Equal((2, 1750, "MAX", false, "Stairs 2"), (stairs[1].level, GameManager.instance.Money, detail.upgradeButton.priceText.text, detail.upgradeButton.button.interactable, items[1].iconImage.sprite.name));
        Assert.All(items[1].starsHorizontalLG.GetComponentsInChildren<Image>().Concat(detail.starsList), s => Assert.Equal(Color.white, s.color));
        tab.buttonFocusVehicle.button.onClick.Invoke();
        GameLoop.Frames(10);
        Assert.Equal((stairs[1].animModel, stairs[1], Vector3.zero), (CameraTargetFollower.instance.FollowingObject, VehicleController.ActiveVehicle, modal.transform.localScale));

        // one bought elsewhere shows its item when the modal opens again
        stairs[2].PurchaseVehicle();
        Assert.True(GameLoop.Press("vehiclesButton"));
        GameLoop.Frames(10);
        Assert.Equal((true, false), (items[2].gameObject.activeSelf, (bool)buy[1]));

        Assert.True(GameLoop.Press("buildingsButton"));
        GameLoop.Frames(10);
        var buildings = (TabContentBuildings)((UI.Modals.ManagementModal)Canvas.modalsWrapper.buildingsModal).tabContentsList[0];
        var airport = AirportManager.instance;
        Assert.Equal(new Building[] { airport.terminal, airport.tower, airport.hangar }, buildings.itemButtonsList.Select(b => ((TabButtonItemBuilding)b).building));
        var details = new TabContentDetailBuilding[] { buildings.contentDetailTerminal, buildings.contentDetailTower, buildings.contentDetailHangar };
        for (int i = 0; i < 3; i++)
        {
            buildings.itemButtonsList[i].button.onClick.Invoke();
            Assert.Equal(new[] { i == 0, i == 1, i == 2 }, details.Select(x => x.gameObject.activeSelf));
            details[i].upgradeButton.button.onClick.Invoke();
        }
        GameLoop.Frame();
        Assert.Equal((2, 2, 2, 950), (airport.terminal.level, airport.tower.level, airport.hangar.level, GameManager.instance.Money));
        Assert.Equal(("40", "8.0x", "2"), (buildings.contentDetailTerminal.maxText.text, buildings.contentDetailTower.upgradeStatsText.text, buildings.contentDetailHangar.maxText.text));
    }

    [Fact]
    public void ATapSelectsAnAirplaneOrAVehicleSendsTheWaitingAirplaneToALitGateAndOnNothingDeselects()
    {
        GameLoop.Reset();
        var data = InLevelScreen.Data();
        data.AddStart(Start.Handle, "OK-C");
        data.AddStart(Start.WaitForGate, "OK-B");
        Gate gate2 = null;
        InLevelScreen.Load(data, () =>
        {
            gate2 = Level.Add<Gate>("Gate 2");
            gate2.transform.position = new Vector3(20, 0, 40);
            gate2.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            gate2.tag = "Gate";
            Level.Add<SpriteRenderer>("Highlight", gate2.transform);
        });

        var (b, c) = (Plane("OK-B"), Plane("OK-C"));
        var panels = Canvas.sidePanelWrapper;
        Tap(c.transform.position);
        GameLoop.Frames(10);
        Assert.Equal((c, true, true), (Airplane.ActiveAirplane, c.selectRing.gameObject.activeSelf, Shown(panels.airplaneSidePanel)));
        b.AirplaneCard.ActivateCard();
        Tap(gate2.transform.position);
        Assert.False(Airplane.ActiveAirplane);
        b.AirplaneCard.ActivateCard();
        panels.airplaneSidePanel.MainButtonClick();
        Assert.Equal((false, true), (Level.Gate.isActive, gate2.isActive));
        Tap(gate2.transform.position);
        Assert.Equal((gate2, false, false, b), (b.gate, gate2.isFree, gate2.isActive, Airplane.ActiveAirplane));
        GameLoop.Frames(5);
        Assert.Equal(S.MoveFromHoldingToGate, b.AirplaneState);

        var stairs = VehiclesManager.instance.stairsVehiclesList[0];
        Tap(stairs.transform.position);
        GameLoop.Frames(10);
        Assert.Equal((stairs, false, true, false), (VehicleController.ActiveVehicle, (bool)Airplane.ActiveAirplane, Shown(panels.vehicleSidePanel), Shown(panels.airplaneSidePanel)));
        Tap(new Vector3(-40, 0, 30));
        GameLoop.Frames(10);
        Assert.Equal((false, false), ((bool)VehicleController.ActiveVehicle, Shown(panels.vehicleSidePanel)));
    }

    [Fact]
    public void MessagesShowPooledInTheirColourUntilDoneAndBannersRefreshOnEachGuiPass()
    {
        GameLoop.Reset();
        var data = InLevelScreen.Data();
        data.AddStart(Start.Handle, "OK-C");
        MessagePanel messages = null;
        InfoBanner banner = null;
        InLevelScreen.Load(data, () =>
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
        });
        GameLoop.Frame();

        var fields = messages.GetComponentsInChildren<MessageText>(true);
        Text Text(int i) => fields[i].GetComponent<Text>();
        Assert.Equal(2, fields.Length);
        Assert.All(fields, f => Assert.False(f.IsActive));
        messages.ShowInfo("Hello");
        messages.ShowWarning("Careful");
        Assert.Equal(("Hello", Color.blue, "Careful", (Color)new Color32(244, 161, 66, 255)), (Text(0).text, Text(0).color, Text(1).text, Text(1).color));
        messages.ShowError("Oops");
        Assert.Equal(("Oops", Color.red, 1), (Text(0).text, Text(0).color, fields[0].transform.GetSiblingIndex()));
        fields[1].MessageDone();
        Assert.False(fields[1].IsActive);
        messages.ShowInfo("Again");
        Assert.Equal(("Again", true), (Text(1).text, fields[1].IsActive));

        var c = Plane("OK-C");
        Assert.Equal(("1000", "1", WavesManager.instance.AirplaneIndex.ToString(), "30", "20"), (banner.MoneyText.text, banner.AirplanesTextMax.text, banner.AirplanesTextCurr.text, banner.TerminalToAirplaneCapMax.text, banner.TerminalToAirplaneCapCurr.text));
        Assert.False(banner.activeAirplane.gameObject.activeSelf || banner.activeStairs.gameObject.activeSelf || banner.activeTerminal.gameObject.activeSelf);
        GameManager.instance.Money = 1500;
        c.AirplaneCard.ActivateCard();
        banner.ToggleActiveAirplane();
        GameLoop.Frame();
        var ab = banner.activeAirplane;
        Assert.Equal(("1500", "OK-C (DC3)", $"{c.currentPassengers}", "10", $"{c.currentFuel}", "60"), (banner.MoneyText.text, ab.AirplaneNameText.text, ab.CurrentPassengersText.text, ab.MaxPassengersText.text, ab.CurrentFuelText.text, ab.MaxFuelText.text));
        Assert.Equal((c.TimerPerc / 100, 1 - c.TimerPerc / 100), (ab.GreenTimer.fillAmount, ab.WhiteTimer.fillAmount));
        c.AirplaneCard.ActivateCard();
        GameLoop.Frame();
        Assert.False(ab.gameObject.activeSelf);

        banner.activeStairs.gameObject.SetActive(true);
        VehicleController.ActiveVehicle = VehiclesManager.instance.stairsVehiclesList[0];
        GameLoop.Frame();
        Assert.Equal(new[] { 1f, 0.5f }, banner.activeStairs.stars.Select(s => s.alpha));
    }

    [Fact]
    public void VehicleButtonsRefreshOnOpenAlsoAfterTheModalGaveWayToTheOtherOne()
    {
        GameLoop.Reset();
        InLevelScreen.Load(InLevelScreen.Data());

        var tab = ((UI.Modals.ManagementModal)Canvas.modalsWrapper.vehiclesModal).tabContentsList[0];
        var stairs = VehiclesManager.instance.stairsVehiclesList;
        foreach (var button in new[] { "vehiclesButton", "buildingsButton", "buildingsButton" })
        {
            Assert.True(GameLoop.Press(button));
            GameLoop.Frames(20);
        }
        stairs[1].PurchaseVehicle();
        Assert.True(GameLoop.Press("vehiclesButton"));
        GameLoop.Frames(10);
        Assert.True(tab.itemButtonsList[1].gameObject.activeSelf);
        Assert.Equal(stairs.Skip(2), tab.horizontalLG.GetComponentsInChildren<TabButtonPurchaseVehicle>().Select(b => b.vehicle));
    }
}
