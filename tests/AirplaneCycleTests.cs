/*
 * Runs whole airplane lifecycles in a simulated level and asserts what each step leaves behind.
 * Each test resets the game loop, builds level data from arrival waves or starting states, and
 * loads the level, some with Extras adding a camera, event system, side panel and a second gate.
 * The test then advances frames or seconds, drives the airplane with ConfirmState and
 * NextAirplaneState, and checks its state, the runway and gate flags, card and ring visuals, fuel,
 * reward and money. Airplanes are looked up by call sign only after Load, because they exist only
 * once the level holds them.
 */
using SyvoTra;
using UI.Canvas.GameUI;
using UI.SidePanel;
using UI.SidePanel.AirplaneSidePanel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using S = AirplanesManager.AirplaneState;
using Start = AirplanesManager.AirplaneStartState;

public class AirplaneCycleTests
{
    /// <summary>
    /// Looks up an airplane with this call sign among the active airplanes; later lookups return
    /// the same object, so tests keep the reference.
    /// </summary>
    static Airplane Plane(string callSign) => AirportManager.instance.ActiveAirplanesList.Find(a => a.callSign == callSign);
    static Gate Gate2 => AirportManager.instance.GetGateByID(2);

    // The level's camera looking down on the airport (it follows a selected airplane), the event system, the airplane
    // side panel, a second gate, and gates whose stands cover a parked airplane.
    static void Extras()
    {
        // The camera sits 100 units above the field and is turned 90 degrees about x to look
        // straight down. The MainCamera tag lets Camera.main find it in Tap.
        var cam = new GameObject("Main Camera", typeof(MobileTouchCamera), typeof(CameraTargetFollower)) { tag = "MainCamera" };
        cam.transform.SetPositionAndRotation(new Vector3(0, 100, 20), Quaternion.Euler(90, 0, 0));
        cam.AddComponent<Camera>().orthographic = true;
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // The side panel is built as an asset under the SidePanelWrapper that the level canvas
        // lists to instantiate. That way GameUICanvas.instance.sidePanelWrapper.airplaneSidePanel
        // is there once the level loads.
        var wrapper = Level.Canvas.ToInstantiate.Find(c => c is SidePanelWrapper);
        GameLoop.Asset(() => Level.Wire(Level.UI<AirplaneSidePanel>("Airplane Panel", wrapper.transform)));
        // Gate 2 gets the "Gate" tag, a Highlight sprite child, whose enabled flag the
        // gate-picking test reads, and a trigger collider.
        var gate2 = Level.Add<Gate>("Gate 2");
        gate2.transform.position = new Vector3(-20, 0, 40);
        gate2.tag = "Gate";
        Level.Add<SpriteRenderer>("Highlight", gate2.transform);
        gate2.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        // Both gates get a 10 by 4 by 10 box. A tap at a gate's centre, projected from the
        // overhead camera, then lands inside that gate's collider.
        foreach (var gate in new[] { Level.Gate, gate2 }) gate.GetComponent<BoxCollider>().size = new Vector3(10, 4, 10);
    }

    /// <summary>
    /// Steps in 0.1 second frames, at most 2000 of them (200 simulated seconds), and stops early
    /// once the state is reached. The final assert fails with the state actually reached instead of
    /// looping forever.
    /// </summary>
    static void Until(Airplane a, S state)
    {
        for (int i = 0; i < 2000 && a.AirplaneState != state; i++) GameLoop.Frame(0.1f);
        Assert.Equal(state, a.AirplaneState);
    }

    /// <summary>
    /// Projects the world position through the main camera to a screen point and clicks it. The two
    /// extra frames let the click be handled before the caller asserts.
    /// </summary>
    static void Tap(Component c)
    {
        Input.Click(Camera.main.WorldToScreenPoint(c.transform.position));
        GameLoop.Frames(2);
    }

    // Selects the airplane by its card, presses the side panel's main button ("choose stand") and taps the gate.
    static void PickGate(Airplane a, Gate gate)
    {
        a.AirplaneCard.ActivateCard();
        GameUICanvas.instance.sidePanelWrapper.airplaneSidePanel.MainButtonClick();
        Tap(gate);
    }

    /// <summary>
    /// Reads a component from the child of the airplane's card that has this name, such as "timer",
    /// "state", "icon" or "overlay".
    /// </summary>
    static T Card<T>(Airplane a, string field) where T : Component => a.AirplaneCard.transform.Find(field).GetComponent<T>();

    /// <summary>
    /// An airplane from a wave at 0.5 s exists after one second. Confirming it lands it at once:
    /// runway taken, model shown, "Land" trigger. The runway stays taken through the taxi from exit
    /// to holding point and is freed only at WaitForGate. Three more seconds leave the tow within
    /// 0.1 of the holding point, still waiting for confirmation.
    /// </summary>
    [Fact]
    public void ArrivingAirplaneLandsTaxisToTheHoldingPointAndFreesTheRunwayOnceOffIt()
    {
        GameLoop.Reset();
        var data = Level.NewData();
        data.AddWave(0.5f, "OK-E");
        Level.Load(data, 2, Extras);
        GameLoop.Seconds(1);

        var a = Plane("OK-E");
        a.airplaneController.ConfirmState();
        GameLoop.Frame();
        Assert.Equal((S.Landing, false, true, "Land"), (a.AirplaneState, Level.Runway.isFree, a.model.activeSelf, a.avController.animator.lastTrigger));
        // The test moves the airplane past the landing state itself.
        a.avController.NextAirplaneState();
        Until(a, S.MoveFromExitToHolding);
        Assert.False(Level.Runway.isFree);
        Until(a, S.WaitForGate);
        var holding = Level.Runway.runwayExits[0].holdingPoint.transform.position;
        Assert.True(Level.Runway.isFree);
        GameLoop.Seconds(3);
        Assert.True(Vector3.Distance(holding, a.tow.transform.position) < 0.1f);
        Assert.True(a.airplaneController.needConfirmation);
    }

    /// <summary>
    /// OK-B starts on the taxi from exit to holding so that it reaches WaitForGate later, after
    /// OK-A has taken the first gate.
    /// </summary>
    [Fact]
    public void PickingALitFreeGateSendsTheAirplaneThereAndATakenGateCantBePickedAgain()
    {
        GameLoop.Reset();
        var data = Level.NewData();
        data.AddStart(Start.WaitForGate, "OK-A");
        data.AddStart(Start.MoveFromExitToHolding, "OK-B");
        Level.Load(data, 2, Extras);
        var (a, b) = (Plane("OK-A"), Plane("OK-B"));

        a.AirplaneCard.ActivateCard();
        Assert.Same(a, Airplane.ActiveAirplane);
        // Selecting the airplane alone lights no gate; the side panel's main button does.
        Assert.False(Level.Gate.isActive);
        GameUICanvas.instance.sidePanelWrapper.airplaneSidePanel.MainButtonClick();
        // With both gates free, both light up, and the first gate's highlight sprite is enabled.
        Assert.True(Level.Gate.isActive && Level.Gate.GetComponentInChildren<SpriteRenderer>().enabled && Gate2.isActive);
        Tap(Level.Gate);
        // Tapping a lit gate gives it to the airplane, marks it taken, unlights the other gate and
        // starts the taxi.
        Assert.Equal((Level.Gate, false, false, S.MoveFromHoldingToGate), (a.gate, Level.Gate.isFree, Gate2.isActive, a.AirplaneState));
        Until(a, S.StopEngine);
        Assert.True(Vector3.Distance(Level.Gate.transform.position, a.transform.position) < 5);

        Until(b, S.WaitForGate);
        b.AirplaneCard.ActivateCard();
        GameUICanvas.instance.sidePanelWrapper.airplaneSidePanel.MainButtonClick();
        // With the first gate taken by OK-A, the main button now lights only Gate2.
        Assert.Equal((false, true), (Level.Gate.isActive, Gate2.isActive));
        Tap(Level.Gate);
        // Tapping the taken gate gives OK-B no gate, keeps it waiting and also clears the selected
        // airplane. OK-A keeps its gate.
        Assert.Equal((S.WaitForGate, null, null), (b.AirplaneState, b.gate, Airplane.ActiveAirplane));
        Assert.Equal((Level.Gate, false), (a.gate, Level.Gate.isFree));
        PickGate(b, Gate2);
        Assert.Equal((Gate2, S.MoveFromHoldingToGate), (b.gate, b.AirplaneState));
    }

    /// <summary>
    /// Covers the stay at the gate and the departure.
    /// </summary>
    [Fact]
    public void AtTheGateTheEngineStopsHandlingWaitsAndTheAirplaneDepartsAndPays()
    {
        GameLoop.Reset();
        var data = Level.NewData();
        data.AddStart(Start.WaitForGate, "OK-A");
        Level.Load(data, 2, Extras);
        var a = Plane("OK-A");
        var card = a.AirplaneCard;

        PickGate(a, Level.Gate);
        Until(a, S.StopEngine);
        // At StopEngine the animator gets "Stop" and the tow's collider is off.
        Assert.Equal(("Stop", false), (a.avController.animator.lastTrigger, a.tow.collider.enabled));
        a.avController.NextAirplaneState();
        a.SetHandlingDone();
        GameLoop.Seconds(3);
        // After handling is marked done, the airplane stays in Handle until confirmed, even three
        // seconds later.
        Assert.Equal((S.Handle, true), (a.AirplaneState, a.airplaneController.needConfirmation));
        a.airplaneController.ConfirmState();
        GameLoop.Frames(2);
        Assert.Equal((S.StartEngine, "Start"), (a.AirplaneState, a.avController.animator.lastTrigger));
        a.avController.NextAirplaneState();
        Until(a, S.WaitForTakeoff);
        // The gate is freed by the time the airplane waits at the runway start point.
        Assert.True(Level.Gate.isFree);
        Assert.True(Vector3.Distance(Level.Runway.startPoint.position, a.tow.transform.position) < 0.1f);
        GameLoop.Seconds(3);
        // Three seconds without confirmation leave it waiting, so takeoff needs ConfirmState.
        Assert.Equal(S.WaitForTakeoff, a.AirplaneState);
        a.airplaneController.ConfirmState();
        Until(a, S.Takeoff);
        Assert.False(Level.Runway.isFree);
        a.avController.NextAirplaneState();
        GameLoop.Seconds(1);
        // Unity's bool conversion of an object is false once it is destroyed, so this checks the
        // card is gone.
        Assert.False(card);
        Assert.Empty(GameUICanvas.instance.cardsWrapper.airplaneCardsWrapper.airplaneCardsList);
        // 1100 is the 1000 these levels start with, as the buildings tests show, plus the 100
        // reward of an airplane still on time.
        Assert.Equal((true, 1100, 0), (Level.Runway.isFree, GameManager.instance.Money, AirportManager.instance.AirplanesLeft));
    }

    /// <summary>
    /// Total time and start time are 4 s, so the timer fill is CurrentTime / 4: 0.5 after 2 s, 0
    /// after 4.1 s.
    /// </summary>
    [Fact]
    public void TimerCountsDownThenTheRewardShrinksEachSecondUntilZeroAndTheRingTurnsRed()
    {
        GameLoop.Reset();
        var data = Level.NewData();
        data.VariablesData.airsm_Time = 4;
        data.VariablesData.airplaneAfterTimeConst = 2.5f;
        data.AddStart(Start.WaitForGate, "OK-A", time: 4);
        Level.Load(data);
        var a = Plane("OK-A");
        var ring = a.selectRing.spriteRenderer;
        // The ring starts green while time is left.
        Assert.True(ring.color.g > 0.9f && ring.color.r < 0.1f);

        GameLoop.Seconds(2);
        // Precision 1 compares both values rounded to one decimal place, which absorbs frame
        // steps.
        Assert.Equal(2f, a.CurrentTime, 1);
        Assert.Equal(0.5f, Card<Image>(a, "timer").fillAmount, 1);
        GameLoop.Seconds(2.1f);
        // At zero time the reward is still the full 100 and the ring has turned red.
        Assert.Equal((0f, 0f, 100), (a.CurrentTime, Card<Image>(a, "timer").fillAmount, a.Reward));
        Assert.True(ring.color.r > 0.9f && ring.color.g < 0.1f);
        GameLoop.Seconds(1);
        // After zero the reward falls 25 a second: 75 after one second, shown on the card as
        // "$75".
        Assert.Equal((75, "$75"), (a.Reward, Card<Text>(a, "state").text));
        GameLoop.Seconds(3);
        // Three more seconds reach 0, and the timer is switched off. Two further seconds keep it
        // at 0, so it never goes below.
        Assert.Equal((0, false), (a.Reward, a.airplaneController.EnableTimer));
        GameLoop.Seconds(2);
        Assert.Equal(0, a.Reward);
    }

    /// <summary>
    /// With a fuel tick of 1, the waiting airplane loses one unit per whole second: 3 units in 3.5
    /// s. Once handling begins, its fuel holds for 5 s. OK-C, parked in Handle at gate 2 from the
    /// start, never loses any during the whole test.
    /// </summary>
    [Fact]
    public void FuelDropsOneUnitEachTickFromArrivalUntilHandlingStarts()
    {
        GameLoop.Reset();
        var data = Level.NewData();
        data.VariablesData.airsm_FuelUnitTick = 1;
        data.AddStart(Start.WaitForGate, "OK-A");
        data.AddStart(Start.Handle, "OK-C", gateID: 2);
        Level.Load(data, 2, Extras);
        var (a, c) = (Plane("OK-A"), Plane("OK-C"));

        int fuel = a.currentFuel, parked = c.currentFuel;
        GameLoop.Seconds(3.5f);
        Assert.Equal(fuel - 3, a.currentFuel);
        PickGate(a, Level.Gate);
        Until(a, S.StopEngine);
        a.avController.NextAirplaneState();
        fuel = a.currentFuel;
        GameLoop.Seconds(5);
        Assert.Equal((S.Handle, fuel, parked), (a.AirplaneState, a.currentFuel, c.currentFuel));
    }

    /// <summary>
    /// A wave airplane that arrives and is not confirmed sits in Landing with the runway free and
    /// its model hidden. Its card shows the "landing" icon tinted black under the overlay.
    /// </summary>
    [Fact]
    public void ConfirmableStateWaitsForConfirmationAndShowsItsConfirmPointOnTheCard()
    {
        GameLoop.Reset();
        var data = Level.NewData();
        data.AddWave(0.5f, "OK-E");
        Level.Load(data);
        GameLoop.Seconds(3);

        var a = Plane("OK-E");
        var (icon, overlay) = (Card<Image>(a, "icon"), Card<Image>(a, "overlay"));
        Assert.Equal((S.Landing, true, false, false), (a.AirplaneState, Level.Runway.isFree, a.model.activeSelf, a.airplaneController.confirmPointConfirmed));
        Assert.Equal(("landing", true, Color.black), (icon.sprite.name, overlay.gameObject.activeSelf, icon.color));
        a.airplaneController.ConfirmState();
        GameLoop.Frame();
        // Confirming takes the runway, shows the model and marks the confirm point, and the card
        // then shows the icon white with no overlay.
        Assert.Equal((false, true, true), (Level.Runway.isFree, a.model.activeSelf, a.airplaneController.confirmPointConfirmed));
        Assert.Equal(("landing", false, Color.white), (icon.sprite.name, overlay.gameObject.activeSelf, icon.color));
    }

    /// <summary>
    /// The runway is taken when the airplane is confirmed, so the confirmation is refused.
    /// </summary>
    [Fact]
    public void ConfirmationRefusedWhileTheRunwayIsTakenWaitsForAnotherTap()
    {
        GameLoop.Reset();
        var data = Level.NewData();
        data.AddWave(0.5f, "OK-E");
        Level.Load(data);
        GameLoop.Seconds(1);

        var a = Plane("OK-E");
        Level.Runway.FreeRunway(false);
        a.airplaneController.ConfirmState();
        GameLoop.Frame();
        Level.Runway.FreeRunway(true);
        // Freeing the runway afterwards does not resume the airplane; it stays hidden and needs a
        // new confirmation.
        GameLoop.Seconds(1);
        Assert.Equal((false, true), (a.model.activeSelf, a.airplaneController.needConfirmation));
        a.airplaneController.ConfirmState();
        GameLoop.Frame();
        Assert.Equal((true, false), (a.model.activeSelf, Level.Runway.isFree));
    }

    /// <summary>
    /// The waypoint sits at z = -30 with a 4 unit trigger box, so it spans x -2 to 2 and z -32 to
    /// -28.
    /// </summary>
    [Fact]
    public void TwoTowsMeetingAtAWaypointGoOneAfterTheOther()
    {
        GameLoop.Reset();
        Waypoint waypoint = null;
        Level.Load(Level.NewData(), 2, () =>
        {
            waypoint = Level.Add<Waypoint>("Waypoint");
            waypoint.tag = "Waypoint";
            waypoint.gameObject.layer = LayerMask.NameToLayer("Waypoints");
            waypoint.transform.position = new Vector3(0, 0, -30);
            var box = waypoint.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(4, 4, 4);
        });
        // Spawns a tow from the level's prefab at speed 5, sends it to a new target object, and
        // starts its waypoint-capturing coroutine.
        Tow Drive(Vector3 from, Vector3 to)
        {
            var tow = UnityEngine.Object.Instantiate(DataManager.instance.LevelData.GlobalData.towPrefab, from, Quaternion.identity);
            tow.towingObject = Tow.TowingObject.Airplane;
            tow.Init();
            tow.SetNewSpeed(5);
            // The nested initializer sets the position on the new object's own transform.
            tow.agentController.SetDestination(new GameObject("Target") { transform = { position = to } }.transform);
            tow.StartCoroutine(tow.CaptureWaypoints(true));
            return tow;
        }
        // the first tow to claim the waypoint is further away from it
        var first = Drive(new Vector3(-20, 0, -30), new Vector3(20, 0, -30));
        var second = Drive(new Vector3(0, 0, -37), new Vector3(0, 0, -10));
        // Both tows queue on the waypoint right away, first ahead of second.
        Assert.Equal(new[] { first.gameObject, second.gameObject }, waypoint.queueList);

        GameLoop.Seconds(2);
        // At 5 units a second, second, starting at z -37, reaches the box edge at -32 after one
        // second. It is stopped there, while first, from x -20, has only reached about x -10.
        Assert.Equal(0f, second.agentController.AgentInstance.speed);
        var waiting = second.transform.position;
        Assert.True(waiting.z > -33 && waiting.z < -31);
        GameLoop.Seconds(2);
        // After 4 s first is still inside the box, at about x 0, so second has not moved.
        Assert.Equal(waiting, second.transform.position);
        GameLoop.Seconds(1);
        // After 5 s first is at about x 5, past the box's edge at 2. It has left the queue, and
        // second moves on.
        Assert.True(first.transform.position.x > 2.5f && second.transform.position.z > waiting.z);
        Assert.Equal(new[] { second.gameObject }, waypoint.queueList);
        GameLoop.Seconds(5);
        // Five more seconds are enough for second to reach its target at z -10 and leave the queue
        // empty.
        Assert.True(second.agentController.ReachTarget());
        Assert.Empty(waypoint.queueList);
    }
}
