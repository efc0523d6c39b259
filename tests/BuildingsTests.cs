/*
 * Tests the terminal, tower and hangar upgrades, both through AirportManager.UpgradeBuilding and
 * through the buttons of the buildings modal, and a full hangar visit by an airplane. HangarData
 * adds a hangar with its own state list, Bay gives the hangar one bay with in and out doors, and
 * BuildingsModal builds the modal the canvas will instantiate. These levels start with 1000 money:
 * the terminal and tower cost 200 to upgrade, and the hangar 300 as set here. The helpers run
 * inside Load's extra step or as assets, before the level exists, so they build objects and do not
 * look them up.
 */
using System.Collections.Generic;
using UI.Modals;
using UI.Tabs;
using UI.Tabs.Buttons;
using UI.Tabs.TabContentDetails;
using UI.Tabs.TabContents;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Level;
using ACP = AirplanesManager.AirplaneConfirmPoints;
using Start = AirplanesManager.AirplaneStartState;
using S = AirplanesManager.AirplaneState;
using B = AirportManager.BuildingType;

public class BuildingsTests
{
    static Airplane Plane(string callSign) => AirportManager.instance.ActiveAirplanesList.Find(a => a.callSign == callSign);
    /// <summary>
    /// Reads the text shown by the Text on the same object as the animation.
    /// </summary>
    static string Shown(TextAnimation t) => t.GetComponent<Text>().text;

    // Level data with a hangar of one bay that takes 1 airplane, then 2 for 300; reward 50 a visit.
    static LevelData HangarData()
    {
        var d = NewData();
        // The first entry has no price and is the hangar's starting level with room for one
        // airplane. The second costs 300 and allows two, matching hangarMaxCapacity.
        d.UpgradesData.hangarUpgrades = new[] { new ld_HangarUpgrade { capacity = 1 }, new ld_HangarUpgrade { price = 300, capacity = 2 } };
        d.VariablesData.hangarsCount = 1;
        d.VariablesData.hangarMaxCapacity = 2;
        d.VariablesData.hangarReward = 50;
        d.StatesData.HangarStateList = GameLoop.Asset(HangarStates);
        return d;
    }

    // The visit: out to the hangar, work, back by the holding point to a gate.
    static StateList HangarStates()
    {
        var list = Add<StateList>("Hangar States");
        list.States = new List<StatesData.StateWrapper>();
        // Adds a component of type T to the list's object and wraps it with its confirm flag and
        // confirm point.
        void St<T>(bool confirm = false, ACP acp = ACP.None) where T : AirplaneStateBase =>
            list.States.Add(new StatesData.StateWrapper { AirplaneState = list.gameObject.AddComponent<T>(), Confirmable = confirm, acp = acp });
        St<d_APS_PrepareForHangar>(); St<d_APS_MoveToHangar>(); St<d_APS_HangarWork>(); St<d_APS_ReadyForMoveFromHangar>();
        St<d_APS_MoveFromHangar>(); St<d_APS_WaitForGate>(true, ACP.WaitingForGate); St<d_APS_MoveFromHoldingToGate>(); St<d_APS_StopEngine>();
        return list;
    }

    // The hangar's bay: the in door west of the gate, the out door south of it, each with its trigger.
    static void Bay()
    {
        var hangar = Object.FindObjectOfType<Hangar>();
        // One bay, as hangarsCount asks. Each door sets three fields at once by tuple
        // deconstruction.
        var bay = new HangarInOut();
        (bay.hangarIn, bay.doorIn, bay.doorColliderIn) = Door("In", new Vector3(-30, 0, 46), true);
        (bay.hangarOut, bay.doorOut, bay.doorColliderOut) = Door("Out", new Vector3(-30, 0, 25), false);
        hangar.hangarInOut = new[] { bay };

        (Transform, Animator, HangarDoorCollider) Door(string name, Vector3 at, bool inDoor)
        {
            // Each door is a child of the hangar with an 8 by 4 by 8 trigger. Its Animator's last
            // trigger shows whether the door was told to open or close.
            var door = Add<HangarDoorCollider>(name, hangar.transform);
            door.inDoor = inDoor;
            door.transform.position = at;
            var box = door.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(8, 4, 8);
            return (door.transform, door.gameObject.AddComponent<Animator>(), door);
        }
    }

    // The buildings modal as the level's canvas holds it: one tab listing the buildings, a detail with an upgrade button.
    static void BuildingsModal()
    {
        var modals = (ModalsWrapper)Level.Canvas.ToInstantiate.Find(c => c is ModalsWrapper);
        modals.buildingsModal = GameLoop.Asset(() =>
        {
            var m = UI<ManagementModal>("Buildings", null);
            // The tab, the upgrade button and the item button each get their Button as a child, so
            // GameLoop.Press can find them by name.
            m.tabPrefab = Wire(UI<Tab>("Tab", null));
            m.upgradeButtonPrefab = UI<TabButtonUpgrade>("Upgrade", null);
            m.upgradeButtonPrefab.button = (Button)Make(typeof(Button), "Upgrade", m.upgradeButtonPrefab.transform);
            Wire(m.upgradeButtonPrefab);
            var tab = Wire(UI<TabContentBuildings>("Buildings Tab", null));
            tab.buttonItemPrefab = UI<TabButtonItemBuilding>("Item", null);
            tab.buttonItemPrefab.button = (Button)Make(typeof(Button), "Item", tab.buttonItemPrefab.transform);
            Wire(tab.buttonItemPrefab);
            // One detail view per building type, all under the single buildings tab.
            tab.contentDetailTerminal = Wire(UI<TabContentDetailTerminal>("Terminal", null));
            tab.contentDetailTower = Wire(UI<TabContentDetailTower>("Tower", null));
            tab.contentDetailHangar = Wire(UI<TabContentDetailHangar>("Hangar", null));
            m.tabContentsList.Add(tab);
            return Wire(m);
        });
    }

    /// <summary>
    /// The terminal starts at capacity 30 with 20 passengers shown. Upgrading costs 200 (1000 to
    /// 800) and raises it to level 2 with capacity 40. That leaves 40 - 20 = 20 free: 20 more
    /// passengers fit, 21 do not.
    /// </summary>
    [Fact]
    public void TerminalUpgradeTakesThePriceAndRaisesTheCapacityItsCountersKeepWithin()
    {
        GameLoop.Reset();
        Load(NewData());

        var terminal = AirportManager.instance.terminal;
        Assert.Equal((30, "30", "20"), (terminal.MaxIncomingCapacity, Shown(Bar.personsMaxText), Shown(Bar.personsCurrentText)));
        AirportManager.instance.UpgradeBuilding(B.Terminal);
        Assert.Equal((800, 2, 40, "40"), (GameManager.instance.Money, terminal.level, terminal.MaxIncomingCapacity, Shown(Bar.personsMaxText)));
        Assert.Equal((20, true, false), (terminal.GetFreeCapacity(true), terminal.CanAcceptPassengers(true, 20), terminal.CanAcceptPassengers(true, 21)));
        // Reserving all 20 slots leaves no room, and one departing passenger frees one slot again.
        terminal.ReserveSlots(true, 20);
        Assert.Equal((0, false), (terminal.GetFreeCapacity(true), terminal.CanAcceptPassengers(true, 1)));
        terminal.DecreasePassengers(null, true);
        Assert.Equal((1, true), (terminal.GetFreeCapacity(true), terminal.CanAcceptPassengers(true, 1)));
    }

    /// <summary>
    /// The tower upgrade (200) raises the speed from 5 to 8, both for a tow already driving and for
    /// OK-E, which arrives at 2 s, after the upgrade.
    /// </summary>
    [Fact]
    public void TowerUpgradeTakesThePriceAndSpeedsUpEveryAirplanesTow()
    {
        GameLoop.Reset();
        var data = NewData();
        data.AddStart(Start.MoveFromExitToHolding, "OK-A");
        data.AddWave(2, "OK-E");
        Load(data);

        var tow = Plane("OK-A").tow.agentController.AgentInstance;
        Assert.Equal(5f, tow.speed);
        AirportManager.instance.UpgradeBuilding(B.Tower);
        Assert.Equal((800, 8f, 8f), (GameManager.instance.Money, AirportManager.instance.tower.airplanesSpeed, tow.speed));
        GameLoop.Seconds(2.1f);
        Assert.Equal(8f, Plane("OK-E").tow.agentController.AgentInstance.speed);
    }

    /// <summary>
    /// With no hangar upgrade data, the hangar holds 0, is never free and has no bay. An airplane
    /// that is otherwise ready cannot go, and SendToHangar leaves it in Handle.
    /// </summary>
    [Fact]
    public void HangarUpgradeRaisesTheAirplanesItTakesAndWithoutDataItTakesNone()
    {
        GameLoop.Reset();
        var data = NewData();
        data.AddStart(Start.Handle, "OK-C");
        Load(data);

        var hangar = AirportManager.instance.hangar;
        var c = Plane("OK-C");
        c.airplaneController.isPersonsOut = c.airplaneController.isBaggageOut = true;
        Assert.Equal((0, false, false), (hangar.currentMaxCapacity, hangar.IsFree(), c.airplaneController.canGoHangar));
        Assert.Null(hangar.GetFreeInOut());
        c.SendToHangar();
        Assert.Equal(S.Handle, c.AirplaneState);

        // The second half reloads with hangar data. Its one slot is filled directly, after which
        // no bay is free. The 300 upgrade (1000 to 700) raises capacity to 2 and frees bay 0
        // again.
        GameLoop.Reset();
        Load(HangarData(), more: Bay);
        hangar = AirportManager.instance.hangar;
        Assert.Equal((1, true), (hangar.currentMaxCapacity, hangar.IsFree()));
        hangar.CaptureSlot(null, 0);
        Assert.Equal((false, null), (hangar.IsFree(), hangar.GetFreeInOut()));
        AirportManager.instance.UpgradeBuilding(B.Hangar);
        Assert.Equal((700, 2, true), (GameManager.instance.Money, hangar.currentMaxCapacity, hangar.IsFree()));
        Assert.Same(hangar.hangarInOut[0], hangar.GetFreeInOut());
    }

    /// <summary>
    /// At 199 money, one short of the 200 price, neither the manager call nor the Upgrade button
    /// changes the terminal or the money. "Item#2" selects the tower and "Item#3" the hangar, as
    /// the asserts after each show.
    /// </summary>
    [Fact]
    public void NothingIsBoughtAtTheTopLevelOrWithTooLittleMoneyByManagerOrTabButton()
    {
        GameLoop.Reset();
        Load(HangarData(), more: () => { Bay(); BuildingsModal(); });
        var gm = GameManager.instance;
        var (terminal, tower, hangar) = (AirportManager.instance.terminal, AirportManager.instance.tower, AirportManager.instance.hangar);
        Assert.True(GameLoop.Press("buildingsButton"));
        GameLoop.Frames(10);

        gm.Money = 199;
        AirportManager.instance.UpgradeBuilding(B.Terminal);
        Assert.True(GameLoop.Press("Upgrade"));
        Assert.Equal((1, 30, 199), (terminal.level, terminal.MaxIncomingCapacity, gm.Money));
        Assert.True(GameLoop.Press("Item#2"));
        Assert.True(GameLoop.Press("Upgrade"));
        Assert.Equal((1, 5f, 199), (tower.level, tower.airplanesSpeed, gm.Money));

        gm.Money = 1000;
        Assert.True(GameLoop.Press("Upgrade"));
        // At 1000 the tower reaches its top level 2, and the next price of -1 marks it as top.
        // Another upgrade call changes nothing, the Upgrade button can no longer be pressed, and
        // the screen shows "MAX".
        Assert.Equal((2, 8f, 800, -1), (tower.level, tower.airplanesSpeed, gm.Money, tower.GetNextUpgradePrice()));
        AirportManager.instance.UpgradeBuilding(B.Tower);
        Assert.Equal((2, 800), (tower.level, gm.Money));
        Assert.False(GameLoop.Press("Upgrade"));
        Assert.Contains("MAX", GameLoop.Screen());
        AirportManager.instance.UpgradeBuilding(B.Hangar);
        AirportManager.instance.UpgradeBuilding(B.Hangar);
        // The hangar has two levels: the first call pays 300 (800 to 500), and the second finds it
        // at the top and takes nothing.
        Assert.Equal((2, 2, 500, -1), (hangar.level, hangar.currentMaxCapacity, gm.Money, hangar.GetNextUpgradePrice()));
        Assert.True(GameLoop.Press("Item#3"));
        Assert.False(GameLoop.Press("Upgrade"));
        Assert.Equal(500, gm.Money);
    }

    /// <summary>
    /// OK-C starts in Handle at the gate with 10 s on its timer. It is confirmed into handling, and
    /// with passengers and baggage out it may go to the hangar.
    /// </summary>
    [Fact]
    public void AirplaneVisitsTheHangarAndComesBackToItsGateAndHandling()
    {
        GameLoop.Reset();
        var data = HangarData();
        data.AddStart(Start.Handle, "OK-C", time: 10);
        Load(data, more: Bay);

        var a = Plane("OK-C");
        var ac = a.airplaneController;
        var hangar = AirportManager.instance.hangar;
        var bay = hangar.hangarInOut[0];
        ac.ConfirmState();
        GameLoop.Frame();
        ac.isPersonsOut = ac.isBaggageOut = true;
        Assert.True(ac.canGoHangar && hangar.IsFree());

        a.SendToHangar();
        // Sending takes the bay's one slot at once and puts the airplane on the hangar's list.
        Assert.Equal((S.PrepareForHangar, "HangarIn", 1), (a.AirplaneState, a.avController.animator.lastTrigger, hangar.currentCapacities[0]));
        Assert.Contains(a, hangar.airplanesList);
        a.avController.NextAirplaneState();
        // Leaving PrepareForHangar frees the gate.
        Assert.True(Level.Gate.isFree);
        bool inOpened = false;
        // The in door ends on "Close", so the loop records whether it was opened at any frame
        // along the way.
        for (int i = 0; i < 1000 && a.AirplaneState == S.MoveToHangar; i++)
        {
            GameLoop.Frame(0.1f);
            inOpened |= bay.doorIn.lastTrigger == "Open";
        }
        Assert.Equal((S.HangarWork, true, "Close", true), (a.AirplaneState, inOpened, bay.doorIn.lastTrigger, ac.isInHangar));

        float time = a.CurrentTime;
        GameLoop.Seconds(5);
        // During hangar work the timer runs up quickly, by more than 40 in 5 s.
        Assert.True(a.CurrentTime > time + 40);
        for (int i = 0; i < 1000 && a.AirplaneState != S.MoveFromHangar; i++) GameLoop.Frame(0.1f);
        // By MoveFromHangar, CurrentTime is above 119. Money is 1000 plus the hangar reward of 50,
        // the out door is open, and the bay's slot and the list are empty again.
        Assert.Equal((S.MoveFromHangar, true, 1050, "Open", 0), (a.AirplaneState, a.CurrentTime > 119, GameManager.instance.Money, bay.doorOut.lastTrigger, hangar.currentCapacities[0]));
        Assert.Empty(hangar.airplanesList);
        for (int i = 0; i < 1000 && a.AirplaneState == S.MoveFromHangar; i++) GameLoop.Frame(0.1f);
        Assert.Equal((S.WaitForGate, "Close"), (a.AirplaneState, bay.doorOut.lastTrigger));
        // The return ends exactly at the holding point, in WaitForGate with the out door closed.
        Assert.Equal(Level.Runway.runwayExits[0].holdingPoint.transform.position, a.tow.transform.position);

        // The gate is assigned by hand, without the side panel, and marked taken as picking it
        // would.
        a.gate = Level.Gate;
        Level.Gate.isFree = false;
        ac.ConfirmState();
        for (int i = 0; i < 1000 && a.AirplaneState != S.StopEngine; i++) GameLoop.Frame(0.1f);
        a.avController.NextAirplaneState();
        GameLoop.Frame();
        // After the stop the airplane is in Handle again, marked as done with the hangar and not
        // yet handling. Its current state is entry 6 of the default state list, so it is back on
        // that list.
        Assert.Equal((S.Handle, ACP.Handle, true, false), (a.AirplaneState, ac.acp, ac.isHangarDone, ac.isHandling));
        Assert.Same(data.StatesData.DefaultStateList.States[6], a.states[a.stateIndex]);
    }

    /// <summary>
    /// Even with its reward at 0, the airplane leaves the hangar, frees its slot, and the hangar
    /// reward of 50 is paid.
    /// </summary>
    [Fact]
    public void AirplaneWhoseRewardRanOutStillLeavesTheHangar()
    {
        GameLoop.Reset();
        var data = HangarData();
        data.AddStart(Start.Handle, "OK-C", time: 10);
        Load(data, more: Bay);

        var a = Plane("OK-C");
        a.airplaneController.ConfirmState();
        GameLoop.Frame();
        a.airplaneController.isPersonsOut = a.airplaneController.isBaggageOut = true;
        a.Reward = 0;
        a.SendToHangar();
        a.avController.NextAirplaneState();
        for (int i = 0; i < 1000 && a.AirplaneState != S.WaitForGate; i++) GameLoop.Frame(0.1f);
        Assert.Equal((S.WaitForGate, 0, 1050), (a.AirplaneState, AirportManager.instance.hangar.GetCapturedCapacity(), GameManager.instance.Money));
    }
}
