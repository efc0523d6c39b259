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
}
