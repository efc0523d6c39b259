/*
 * Runs the airport's service vehicles through whole jobs in a scripted level. Data builds level
 * data with vehicle prefabs, limits, prices and upgrades. Load seeds randomness and builds the
 * scene with start points, refuel points and two bus stops, and Run steps simulated time while
 * playing each vehicle's animator. Tests start jobs through the VehiclesManager and AirportManager
 * singletons and fire animation events by hand. They check positions with Near, plus money,
 * capacities and state enums; money starts at 1000.
 */
using System;
using UnityEngine;
using Xunit;
using Start = AirplanesManager.AirplaneStartState;

public class VehiclesTests
{
    // A vehicle prefab: body, sound, path follower, model with animator and event receiver, sounds and baggage models
    // wired; a stairs vehicle also has a trigger that feels pedestrians.
    static T Vehicle<T>(string name, Action<T> more = null) where T : VehicleController
    {
        // Kinematic, so physics forces do not move the body.
        var v = Level.Go(name, null, typeof(Rigidbody), typeof(SphereCollider), typeof(AudioSource), typeof(PathFollower)).AddComponent<T>();
        v.GetComponent<Rigidbody>().isKinematic = true;
        // The child must be named Model: Run finds its Animator with transform.Find, and Events
        // finds the VehicleAudioVisualController beneath it.
        Level.Go("Model", v.transform, typeof(Animator), typeof(VehicleAudioVisualController));
        // One particle system serves both puffs; the upgrade test expects upgradePuffEffect to be
        // playing after an upgrade.
        v.puffEffect = v.upgradePuffEffect = Level.Add<ParticleSystem>("Puff", v.transform);
        more?.Invoke(v);
        return Level.Wire(v);
    }

    static CoinPuff Coins(Transform t)
    {
        var c = Level.Add<CoinPuff>("Coins", t);
        c.puffEffect = c.gameObject.AddComponent<ParticleSystem>();
        return c;
    }

    // Level data with two of each vehicle (one bought), their upgrades and prices, and walkers.
    static LevelData Data()
    {
        var d = Level.NewData();
        GameLoop.Asset(() =>
        {
            var vd = d.VehiclesData;
            vd.Stairs.Add(new VehiclesData.ld_VehiclePrefab { Vehicle = Vehicle<StairVehicle>("Stairs", s =>
            {
                Level.Go("PassengersEntry", s.transform);
                s.coinPuff = Coins(s.transform);
                s.characterPuff = s.puffEffect;
                // The sensor is a trigger box with a VehicleCollider. The pedestrian test expects
                // characterCollisionCount to rise when a walker stands in it.
                Level.Go("Sensor", s.transform, typeof(BoxCollider), typeof(VehicleCollider)).GetComponent<BoxCollider>().isTrigger = true;
            }) });
            vd.Baggages.Add(new VehiclesData.ld_VehiclePrefab { Vehicle = Vehicle<BaggageVehicle>("Baggage") });
            vd.Fuels.Add(new VehiclesData.ld_VehiclePrefab { Vehicle = Vehicle<FuelVehicle>("Fuel", f =>
            {
                f.staffs = Level.Go("Staffs", f.transform, typeof(Animator));
                f.coinPoof = Coins(f.transform);
            }) });
            vd.Bus = Vehicle<BusController>("Bus");
            // One controller per bus; the purchase test expects the bus at index 1 to get
            // busAnimators[1].
            vd.busAnimators = new[] { new RuntimeAnimatorController(), new RuntimeAnimatorController() };
            var cd = d.CharactersData;
            cd.Passengers.Add(WalkersTests.Walker("Passenger", new Material("Jacket")));
            cd.Pilots.Add(WalkersTests.Walker("Pilot", new Material("Cap")));
            cd.Stewards.Add(WalkersTests.Walker("Steward", new Material("Uniform")));
            return d;
        });
        var v = d.VariablesData;
        // Two of each kind at 400 each. From 1000, buying stairs leaves 600 and reaches the limit,
        // a bus then leaves 200, and a fuel truck is no longer affordable.
        v.fuelVehicleMaxAmount = v.stairVehicleMaxAmount = v.baggageVehicleMaxAmount = v.busVehicleMaxAmount = 2;
        v.fuelVehicleBuyPrice = v.stairVehicleBuyPrice = v.baggageVehicleBuyPrice = v.busVehicleBuyPrice = 400;
        var u = d.UpgradesData;
        // Entry 0 is the starting level and costs nothing; entry 1 costs 300. It doubles movement
        // speed to 8 and halves the work interval, and it raises fuel capacity from 40 to 60 and
        // bus capacity from 12 to 20.
        u.stairUpgrades = u.baggageUpgrades = new[] { new ld_VehicleUpgrade { workSpeed = 0.5f, movementSpeed = 4 }, new ld_VehicleUpgrade { price = 300, workSpeed = 0.25f, movementSpeed = 8 } };
        u.fuelUpgrades = new[] { new ld_FuelUpgrade { workSpeed = 0.1f, movementSpeed = 4, capacity = 40 }, new ld_FuelUpgrade { price = 300, workSpeed = 0.05f, movementSpeed = 8, capacity = 60 } };
        u.busUpgrades = new[] { new ld_BusUpgrade { capacity = 12 }, new ld_BusUpgrade { price = 300, capacity = 20 } };
        return d;
    }

    static Transform At(string name, float x, float z)
    {
        var t = Level.Go(name, null).transform;
        t.position = new Vector3(x, 0, z);
        return t;
    }

    // The level with the vehicles' manager and places, the characters' pool, two bus stops by the terminal,
    // and an airplane being handled at the gate. Walkers' speeds are random: seeded.
    static void Load(LevelData data)
    {
        UnityEngine.Random.InitState(1);
        // A single airplane in the Handle start state; Plane reads it back as
        // ActiveAirplanesList[0].
        data.AddStart(Start.Handle, "OK-H");
        Level.Load(data, 2, () =>
        {
            var vm = Level.Add<VehiclesManager>("VehiclesManager");
            // Two start points per kind, at z 50 and 54 on the given x: stairs at 8, baggage at
            // -8, fuel at 12.
            Point[] Starts(string kind, float x)
            {
                var p = new[] { Level.Point(kind + " 1", null), Level.Point(kind + " 2", null) };
                p[0].transform.position = new Vector3(x, 0, 50);
                p[1].transform.position = new Vector3(x, 0, 54);
                return p;
            }
            vm.stairStartLocations = Starts("Stairs", 8);
            vm.baggageStartLocations = Starts("Baggage", -8);
            vm.fuelStartLocations = Starts("Fuel", 12);
            // The fuel truck begins at the In point (18, 40). It goes to the Out point (16, 40)
            // before the refill events move it in.
            vm.fuelRefuelPointOut = At("Refuel Out", 16, 40);
            vm.fuelRefuelPointIn = At("Refuel In", 18, 40);
            var airport = UnityEngine.Object.FindObjectOfType<AirportManager>();
            airport.fuelMidPoint = At("Fuel Mid", 8, 44);
            airport.fuelRefuelMidPoint = At("Refuel Mid", 14, 44);
            airport.fuelPuffIn = airport.fuelPuffOut = airport.busPuffIn = airport.busPuffOut = Level.Add<ParticleSystem>("Puffs");
            var area = UnityEngine.Object.FindObjectOfType<BusArea>();
            area.transform.position = new Vector3(3, 0, 60);
            // A second stop under the bus area shares the first stop's puff; buses 0 and 1 get
            // stops 0 and 1 in order.
            Level.Add<BusStop>("Bus Stop 2", area.transform).puffEffect = area.GetComponentInChildren<BusStop>().puffEffect;
            Level.Add<CharactersManager>("CharactersManager");
        });
    }

    static void Near(Component place, Component v) => Assert.InRange(Vector3.Distance(place.transform.position, v.transform.position), 0, 0.7f);
    static VehiclesManager Fleet => VehiclesManager.instance;
    static Airplane Plane => AirportManager.instance.ActiveAirplanesList[0];
    static VehicleAudioVisualController Events(VehicleController v) => v.GetComponentInChildren<VehicleAudioVisualController>();

    // Runs frames until done (at most `seconds`: walkers crowding one spot wait for the 30 s stuck check), playing each
    // vehicle's animator as its controller would: a trigger enters the state tagged with its name; unloading, loading and
    // refuelling are tagged Action.
    static bool Run(Func<bool> done, float seconds = 300)
    {
        // Steps 0.1 s per frame and checks done before each step and once more at the end, so
        // running out of time returns false.
        for (float t = 0; t < seconds && !done(); t += 0.1f)
        {
            foreach (var list in new[] { Fleet.stairsVehiclesList, Fleet.baggageVehiclesList, Fleet.fuelVehiclesList })
                foreach (var v in list)
                {
                    var a = v.transform.Find("Model").GetComponent<Animator>();
                    // The state entered is named after the last trigger. Its tag is Action while
                    // baggage goes out or in, or after RefuelAirplane, and otherwise it is the
                    // trigger name. Buses are not played here, so their events are fired by hand.
                    a.SetState(a.lastTrigger, a.GetBool("BaggageOut") || a.GetBool("BaggageIn") || a.lastTrigger == "RefuelAirplane" ? "Action" : a.lastTrigger);
                }
            GameLoop.Frame(0.1f);
        }
        return done();
    }

    [Fact]
    public void FleetIsBuiltFromTheLevelDataWithTheRestWaitingToBeBought()
    {
        GameLoop.Reset();
        Load(Data());

        var lists = new[] { Fleet.stairsVehiclesList, Fleet.baggageVehiclesList, Fleet.fuelVehiclesList, Fleet.busesList };
        var starts = new[] { Fleet.stairStartLocations, Fleet.baggageStartLocations, Fleet.fuelStartLocations };
        for (int k = 0; k < 4; k++)
            for (int i = 0; i < 2; i++)
            {
                var v = lists[k][i];
                // Index matches list position; only the first of each kind is spawned, active and
                // colliding.
                Assert.Equal((i, i == 0, i == 0, i == 0), (v.index, v.spawned, v.gameObject.activeSelf, v.collider.enabled));
                if (k < 3) Assert.Same(starts[k][i], v.startLocation);
                // Only stairs and baggage stand on their start points at load: the fuel truck
                // begins at the refuel point and the buses at their stops.
                if (k < 2) Assert.Equal(starts[k][i].transform.position, v.transform.position);
            }
        var stops = AirportManager.instance.busArea.busStops;
        Assert.Equal((stops[0], stops[1]), (((BusController)Fleet.busesList[0]).busStop, ((BusController)Fleet.busesList[1]).busStop));
        Assert.Equal(stops[0].transform.position, Fleet.busesList[0].transform.position);

        // the fuel truck starts at its refill point and comes out when its refill animation ends
        var fuel = (FuelVehicle)Fleet.fuelVehiclesList[0];
        Assert.Equal((Fleet.fuelRefuelPointIn.position, true), (fuel.transform.position, fuel.IsRefueling));
        // Firing the event by hand ends the refill, and the truck then drives to its start point.
        Events(fuel).ReturnFromRefuel();
        Assert.True(Run(() => !fuel.IsRefueling));
        Near(Fleet.fuelStartLocations[0].transform, fuel);
    }

    [Fact]
    public void StairsLetPassengersAndCrewOutForTheirRewardAndLaterBoardTheNewOnes()
    {
        GameLoop.Reset();
        Load(Data());
        var stairs = (StairVehicle)Fleet.stairsVehiclesList[0];
        var a = Plane;
        var c = a.airplaneController;
        var terminal = AirportManager.instance.terminal;

        stairs.StartHandle(a, false);
        Assert.True(Run(() => stairs.stairState == StairVehicle.StairState.SpawnPassengers));
        Near(a.door, stairs);
        Assert.True(Run(() => c.isPersonsOut));
        // Everyone has left the airplane, and the money rose from 1000 to 1020.
        Assert.Equal((0, 0, 1020), (a.currentPassengers, a.currentPilotsAndStewards, GameManager.instance.Money));
        Assert.True(Run(() => stairs.stairState == StairVehicle.StairState.None));
        Near(stairs.startLocation, stairs);

        // boarding waits until the terminal holds the new passengers
        terminal.CurrentIncomingCapacity = 9;
        stairs.StartHandle(a, false);
        // With only 9 terminal places free the job is refused: no airplane is taken and boarding
        // is not called.
        Assert.Equal((null, false), (stairs.airplane, c.isPersonsInCalled));
        terminal.CurrentIncomingCapacity = 20;
        stairs.StartHandle(a, false);
        // With 20 free the job is accepted and 10 places are taken, leaving 10.
        Assert.Equal(10, terminal.CurrentIncomingCapacity);
        Assert.True(Run(() => c.isPersonsIn));
        // After boarding, money rose another 20 to 1040 and the 10 taken places show as reserved.
        Assert.Equal((10, 3, 1040, 10), (a.currentPassengers, a.currentPilotsAndStewards, GameManager.instance.Money, terminal.ReservedIncomingCapacity));
    }

    [Fact]
    public void BaggageCartUnloadsTheBagsToTheTerminalAndLoadsTheNewOnes()
    {
        GameLoop.Reset();
        Load(Data());
        var cart = (BaggageVehicle)Fleet.baggageVehiclesList[0];
        var a = Plane;

        cart.StartHandle(a, false);
        Assert.True(Run(() => cart.bagState == BaggageVehicle.BagState.Baggage));
        // The cart parks by the baggage point, empties the airplane, visits the terminal's dump
        // point and returns to its start.
        Near(a.baggage, cart);
        Assert.True(Run(() => a.airplaneController.isBaggageOut));
        Assert.Equal(0, a.currentBaggage);
        Assert.True(Run(() => cart.bagState == BaggageVehicle.BagState.TerminalWaitTime));
        Near(AirportManager.instance.terminal.baggageDumpPoint, cart);
        Assert.True(Run(() => cart.bagState == BaggageVehicle.BagState.None));
        Near(cart.startLocation, cart);

        cart.StartHandle(a, false);
        Assert.True(Run(() => a.airplaneController.isBaggageIn));
        // The second job loads the airplane's newBaggage count.
        Assert.Equal(a.newBaggage, a.currentBaggage);
        Assert.True(Run(() => cart.bagState == BaggageVehicle.BagState.None));
        Near(cart.startLocation, cart);
    }

    [Fact]
    public void FuelTruckFillsTheAirplaneUnitByUnitForPayAndRefillsItsTank()
    {
        GameLoop.Reset();
        Load(Data());
        var fuel = (FuelVehicle)Fleet.fuelVehiclesList[0];
        var a = Plane;
        fuel.StartHandle(a, false);
        Assert.Null(fuel.airplane); // still refilling
        Events(fuel).ReturnFromRefuel();
        Assert.True(Run(() => !fuel.IsRefueling));

        int units = a.FuelToFill();
        fuel.StartHandle(a, false);
        Assert.True(Run(() => fuel.fuelState == FuelVehicle.FuelState.FillFuel));
        Near(a.fuel, fuel);
        Assert.True(fuel.staffs.activeSelf);
        // Runs for at most five seconds, until the first unit has gone in.
        Run(() => a.currentFuel > a.fuelTank - units, 5);
        // After one unit the airplane is one up, the truck holds 39 of 40, and money is 1002, so
        // each unit pays 2.
        Assert.Equal((a.fuelTank - units + 1, 39, 1002), (a.currentFuel, fuel.fuelCurrentCapacity, GameManager.instance.Money));
        Assert.True(Run(() => a.airplaneController.isFueledUp));
        // When the airplane is full the truck has lost exactly the units counted beforehand, and
        // money rose 2 per unit.
        Assert.Equal((a.fuelTank, 40 - units, 1000 + 2 * units), (a.currentFuel, fuel.fuelCurrentCapacity, GameManager.instance.Money));
        Assert.True(Run(() => fuel.fuelState == FuelVehicle.FuelState.None));
        Near(fuel.startLocation, fuel);
        Assert.Null(fuel.airplane);

        // SpecialAction sends the idle truck to refill; it drives to the Out point and waits in
        // Refueling.
        fuel.SpecialAction();
        Assert.True(Run(() => fuel.fuelState == FuelVehicle.FuelState.Refueling));
        Near(Fleet.fuelRefuelPointOut, fuel);
        var events = Events(fuel);
        // The events run in animation order: move to the In point, both puffs, then the return
        // that ends refilling with 40 again.
        events.RotateAndMoveFuelVehicle();
        Near(Fleet.fuelRefuelPointIn, fuel);
        events.MakeFuelPuffIn();
        events.MakeFuelPuffOut();
        events.ReturnFromRefuel();
        Assert.True(Run(() => !fuel.IsRefueling));
        Assert.Equal(40, fuel.fuelCurrentCapacity);
        Near(fuel.startLocation, fuel);
    }

    [Fact]
    public void ArrivingPassengersBoardTheBusWhichTakesThemAwayAndBringsDepartingOnes()
    {
        GameLoop.Reset();
        var data = Data();
        data.VariablesData.startTerminalIncomingCapacity = 26;
        Load(data);
        var bus = (BusController)Fleet.busesList[0];
        var events = Events(bus);
        var terminal = AirportManager.instance.terminal;
        // Firing UnloadBus first makes this bus the one GetFreeBus returns.
        events.UnloadBus(); // it came empty
        Assert.Same(bus, Fleet.GetFreeBus());

        Fleet.stairsVehiclesList[0].StartHandle(Plane, false);
        // Handling the airplane with stairs fills the free bus with 10, all reserved, and makes it
        // sendable.
        Assert.True(Run(() => bus.currentCapacity == 10));
        Assert.Equal((10, true), (bus.reservedCapacity, bus.canSend));
        bus.SpecialAction();
        // Once sent the bus is no longer free, and after 3.1 s its animator has fired Departure.
        Assert.Null(Fleet.GetFreeBus());
        GameLoop.Seconds(3.1f);
        Assert.Equal("Departure", bus.GetComponentInChildren<Animator>().lastTrigger);
        bus.ReturnBus();
        events.StartSoundBus();
        Assert.Same(bus.startSound, bus.GetComponent<AudioSource>().clip);
        events.MakeBusPuffOut();
        events.MakeBusPuffIn();
        // The bus comes back with 4 departing passengers.
        Assert.Equal(4, bus.currentCapacity);
        events.UnloadBus();
        // Unloading them raises the terminal from the 26 set in the data to 30. The bus is empty
        // and sendable again.
        Assert.True(Run(() => terminal.CurrentIncomingCapacity == 30));
        Assert.Equal((0, 30, true), (bus.currentCapacity, terminal.ReservedIncomingCapacity, bus.canSend));
    }

    [Fact]
    public void BuyingAVehicleTakesItsPriceAndPutsItToWorkUnlessMoneyIsShort()
    {
        GameLoop.Reset();
        Load(Data());
        var stairs = (StairVehicle)Fleet.stairsVehiclesList[1];
        var bus = (BusController)Fleet.busesList[1];
        var fuel = Fleet.fuelVehiclesList[1];

        Assert.True(Fleet.CanBuyVehicle(VehiclesManager.VehicleType.Stairs));
        stairs.PurchaseVehicle();
        // The price of 400 takes money from 1000 to 600. Owning both stairs reaches the limit of
        // two.
        Assert.Equal((600, true, true, true), (GameManager.instance.Money, stairs.spawned, stairs.gameObject.activeSelf, stairs.collider.enabled));
        Assert.False(Fleet.CanBuyVehicle(VehiclesManager.VehicleType.Stairs));
        bus.PurchaseVehicle();
        // The bus shows after one frame and uses the animator controller at its own index.
        GameLoop.Frame();
        Assert.Equal((200, true), (GameManager.instance.Money, bus.gameObject.activeSelf));
        Assert.Same(DataManager.instance.LevelData.VehiclesData.busAnimators[1], bus.GetComponentInChildren<Animator>().runtimeAnimatorController);

        // 200 is below the 400 price, so the purchase changes nothing.
        Assert.False(Fleet.CanBuyVehicle(VehiclesManager.VehicleType.Fuel));
        fuel.PurchaseVehicle();
        Assert.Equal((200, false, false), (GameManager.instance.Money, fuel.spawned, fuel.gameObject.activeSelf));

        // the bought stairs serve an airplane
        stairs.StartHandle(Plane, false);
        Assert.True(Run(() => stairs.stairState == StairVehicle.StairState.SpawnPassengers));
    }

    [Fact]
    public void UpgradingAVehicleTakesThePriceAndRaisesItsSpeedWorkAndCapacity()
    {
        GameLoop.Reset();
        Load(Data());
        var fuel = (FuelVehicle)Fleet.fuelVehiclesList[0];
        var bus = (BusController)Fleet.busesList[0];
        // Level 1 values come from upgrade entry 0; the next upgrade costs 300.
        Assert.Equal((300, 4f, 0.1f, 40), (fuel.GetNextUpgradePrice(), fuel.speedLimit, fuel.fuelInterval, fuel.fuelMaxCapacity));

        fuel.UpgradeVehicle();
        Assert.Equal((700, 2, 8f, 0.05f, 60), (GameManager.instance.Money, fuel.level, fuel.speedLimit, fuel.fuelInterval, fuel.fuelMaxCapacity));
        // The path follower's speed is within 15 percent either way of the new limit of 8.
        Assert.InRange(fuel.pathFollower.speedLimit, 8 * 0.85f, 8 * 1.15f);
        Assert.True(fuel.upgradePuffEffect.isPlaying);
        // At the top level both prices read -1, while the unbought second truck still shows its
        // buy price of 400.
        Assert.Equal((-1, -1, 400), (fuel.GetNextUpgradePrice(), fuel.GetPrice(), Fleet.fuelVehiclesList[1].GetPrice()));
        fuel.UpgradeVehicle();
        Assert.Equal((700, 2), (GameManager.instance.Money, fuel.level));

        GameManager.instance.Money = 299;
        // 299 is one short of 300, so the bus stays at level 1. With exactly 300 it upgrades and
        // money reaches 0.
        bus.UpgradeVehicle();
        Assert.Equal((299, 1, 12), (GameManager.instance.Money, bus.level, bus.maxCapacity));
        GameManager.instance.Money = 300;
        bus.UpgradeVehicle();
        Assert.Equal((0, 2, 20), (GameManager.instance.Money, bus.level, bus.maxCapacity));
    }

    [Fact]
    public void AVehicleStopsForAPedestrianInItsWayAndGoesOnAfterTheWait()
    {
        GameLoop.Reset();
        Load(Data());
        var stairs = Fleet.stairsVehiclesList[0];
        stairs.stopOnCharacterCollision = true;
        stairs.UpgradeVehicle(); // it goes on at its level's speed
        stairs.StartHandle(Plane, false);
        // Lets the stairs get moving, then measures its speed over 0.3 s.
        Run(() => false, 0.4f);
        Vector3 from = stairs.transform.position;
        Run(() => false, 0.3f);
        float speed = Vector3.Distance(from, stairs.transform.position) / 0.3f;

        var walker = CharactersManager.instance.GetFreePassenger();
        // A passenger placed on the stairs and activated stands inside its sensor.
        walker.transform.position = stairs.transform.position;
        walker.gameObject.SetActive(true);
        Run(() => false, 0.2f);
        from = stairs.transform.position;
        Run(() => false, 1);
        // For a whole second the stairs has not moved, with one walker counted.
        Assert.Equal((1, from), (stairs.characterCollisionCount, stairs.transform.position));
        walker.transform.position = new Vector3(-20, 0, 0);
        Run(() => false, 1.5f);
        // The walker has gone and the count is 0, yet the stairs still stands where it stopped.
        Assert.Equal((0, from), (stairs.characterCollisionCount, stairs.transform.position));
        Run(() => false, 0.6f);
        from = stairs.transform.position;
        Run(() => false, 0.5f);
        // After 0.6 s more it runs again, within 25 percent of the measured speed.
        Assert.InRange(Vector3.Distance(from, stairs.transform.position) / 0.5f, speed * 0.75f, speed * 1.25f);
    }
}
