/*
 * Tests for the walker characters and crossroad cars, each run in a scene freshly reset through
 * GameLoop. Add creates bare components, Walker builds a character prefab, and Walkers wires the
 * characters' pool to level data inside GameLoop.Build. The tests then step frames with
 * GameLoop.Frame or GameLoop.Seconds and check where characters end up, which pools and lists hold
 * them, and which animators they carry. WalkUntilDespawned drives a walker until its GameObject
 * deactivates, which is how an arrival shows up.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WalkersTests
{
    /// <summary>
    /// Each call makes its own GameObject, so two components added this way never share an object;
    /// a null parent leaves the object at the scene root, and the position is set after parenting
    /// so pos stays a world position.
    /// </summary>
    static T Add<T>(string name, Vector3 pos = default, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.position = pos;
        return go.AddComponent<T>();
    }

    // A walker prefab as the level's characters are made: trigger sphere for neighbours, path follower, model.
    internal static CharactersData.ld_CharacterPrefab Walker(string name, Material material) => GameLoop.Asset(() =>
    {
        var go = new GameObject(name) { tag = "Character" };
        go.AddComponent<SphereCollider>().isTrigger = true;
        go.AddComponent<Rigidbody>().isKinematic = true;
        go.AddComponent<PathFollower>();
        var model = new GameObject("Model");
        model.transform.SetParent(go.transform);
        model.AddComponent<Animator>();
        model.AddComponent<SkinnedMeshRenderer>();
        return new CharactersData.ld_CharacterPrefab { Character = go.AddComponent<_CharacterController>(), Materials = new List<Material> { material } };
    });

    // The characters' pool with the level data it reads; the airport and vehicles managers as bare, unstarted components.
    static CharactersManager Walkers(out CharactersData data)
    {
        // The out parameter is copied into a local because a lambda cannot capture an out
        // parameter, and the Build lambda below needs the data.
        var characters = data = ScriptableObject.CreateInstance<CharactersData>();
        data.Passengers.Add(Walker("Passenger", new Material("Jacket")));
        data.Stewards.Add(Walker("Steward", new Material("Uniform")));
        // Stays null unless GameLoop.Build runs the lambda before returning, since the manager is
        // only assigned inside it.
        CharactersManager manager = null;
        GameLoop.Build(() =>
        {
            var level = ScriptableObject.CreateInstance<LevelData>();
            level.CharactersData = characters;
            // The level reaches the DataManager through its member named levelDataOriginal, set by
            // name rather than through a public field.
            InLevelScreen.Set(Add<DataManager>("Data"), "levelDataOriginal", level);
            manager = Add<CharactersManager>("Characters");
            // These two are disabled, yet the first test still reads AirportManager.instance, so
            // the components must exist for arrivals to reach the airport.
            Add<VehiclesManager>("Vehicles").enabled = false;
            Add<AirportManager>("Airport").enabled = false;
        });
        return manager;
    }

    /// <summary>
    /// Returns the nearest distance to the obstacle sampled after each frame, or float.MaxValue if
    /// the walker was already inactive and no frame ran; time advances by GameLoop.step per frame
    /// until seconds is reached.
    /// </summary>
    static float WalkUntilDespawned(_CharacterController walker, Vector3 obstacle, float seconds = 30f)
    {
        float nearest = float.MaxValue;
        for (float t = 0; t < seconds && walker.gameObject.activeSelf; t += GameLoop.step)
        {
            GameLoop.Frame();
            nearest = System.Math.Min(nearest, Vector3.Distance(walker.transform.position, obstacle));
        }
        return nearest;
    }

    [Fact]
    public void WalkersComeFromThePoolWalkAroundObstaclesAndActOnArrival()
    {
        GameLoop.Reset();
        // Seeds Unity's random generator so any random choice in spawning or walking repeats from
        // run to run.
        Random.InitState(1);
        var obstacle = Add<Obstacle>("Fountain", new Vector3(2f, 0f, 0.7f));
        // With a radius of 1, the check below that the passenger never came closer than 0.9 allows
        // 0.1 of slack inside the obstacle's edge.
        obstacle.radius = 1f;
        // The child carries no Obstacle, so only the parent's radius should shape the path.
        Add<MeshRenderer>("Model", obstacle.transform.position, obstacle.transform); // a child without an Obstacle
        var manager = Walkers(out _);
        var holders = new GameObject("Not started"); // arrivals touch only these fields; their own Awake needs a whole level
        holders.SetActive(false);
        var terminal = Add<Terminal>("Terminal", default, holders.transform);
        terminal.arrivalsPuffEffect = terminal.entryPuffEffect = terminal.gameObject.AddComponent<ParticleSystem>();
        AirportManager.instance.terminal = terminal;
        var airplane = Add<Airplane>("Airplane", new Vector3(1f, 0f, -2f), holders.transform);
        airplane.stairs = Add<StairVehicle>("Stairs", default, holders.transform);
        airplane.stairs.characterPuff = airplane.stairs.gameObject.AddComponent<ParticleSystem>();
        var bus = Add<BusController>("Bus", default, holders.transform);
        bus.busStop = Add<BusStop>("Bus stop", new Vector3(5f, 0f, -2f));
        bus.busStop.puffEffect = bus.busStop.gameObject.AddComponent<ParticleSystem>();
        var arrivals = new GameObject("Arrivals").transform;
        arrivals.position = new Vector3(4f, 0f, 1f);
        GameLoop.Frame();

        var passenger = manager.GetFreePassenger();
        // The pool starts empty, so the first request creates exactly one passenger and lists it.
        Assert.Equal(new[] { passenger }, manager.passengersList);
        Assert.Equal("Passengers", passenger.transform.parent.name);
        Assert.Equal("Jacket", passenger.meshRenderers[0].material.name);
        passenger.SetDestination(arrivals, true, false, _CharacterController.Direction.FromAirplaneToTerminal);
        // Arriving FromAirplaneToTerminal deactivates the passenger within 0.25 of the target and
        // queues it in the terminal's outcomingPassengers.
        Assert.True(WalkUntilDespawned(passenger, obstacle.transform.position) > 0.9f);
        Assert.False(passenger.gameObject.activeSelf);
        Assert.True(Vector3.Distance(passenger.transform.position, arrivals.position) < 0.25f);
        Assert.Equal(new[] { passenger }, terminal.outcomingPassengers);

        // The passenger is reactivated at the arrivals point by hand so the same instance can walk
        // the next leg.
        passenger.transform.position = arrivals.position;
        passenger.gameObject.SetActive(true);
        passenger.SetDestination(bus.busStop.transform, true, false, _CharacterController.Direction.FromTerminalToBus);
        passenger.bus = bus;
        WalkUntilDespawned(passenger, obstacle.transform.position);
        // Reaching the bus stop with a bus set boards it, and the despawned passenger is handed
        // out again instead of a new one.
        Assert.Equal(1, bus.currentCapacity);
        Assert.Same(passenger, manager.GetFreePassenger());

        var steward = manager.GetFreeSteward();
        // The test activates the steward itself before sending it, and bus or airplane references
        // are set right after SetDestination.
        steward.gameObject.SetActive(true);
        steward.SetDestination(airplane.transform, true, false, _CharacterController.Direction.FromTerminalToAirplane);
        steward.airplane = airplane;
        WalkUntilDespawned(steward, obstacle.transform.position);
        Assert.Equal(1, airplane.currentPilotsAndStewards);
        Assert.Same(steward, manager.GetFreeSteward());
        // Reusing the steward keeps the steward list at a single entry.
        Assert.Single(manager.stewardsList);
    }

    [Fact]
    public void AWalkerStuckForThirtySecondsIsPutAtItsDestination()
    {
        GameLoop.Reset();
        var manager = Walkers(out var data);
        data.maleCompareAnimator = new RuntimeAnimatorController();
        data.wavingFemaleAnimator = new RuntimeAnimatorController();
        var square = new GameObject("Square").transform;
        square.position = new Vector3(6f, 0f, 3f);
        GameLoop.Frame();
        var walker = manager.GetFreePassenger();
        walker.transform.position = new Vector3(1f, 0f, 1f);
        // With zero speed the walker cannot move, so only the stuck handling can bring it to the
        // square.
        walker.pathFollower.SetNewSpeed(0f);
        walker.SetDestination(square, true, false, _CharacterController.Direction.Wave);
        var idle = manager.GetFreeSteward(); // standing, with no destination
        idle.transform.position = new Vector3(2f, 0f, 2f);
        idle.gameObject.SetActive(true);

        GameLoop.Seconds(31f);
        // After 31 seconds it has still not been moved; by 61 seconds it stands exactly on the
        // square.
        Assert.Equal(new Vector3(1f, 0f, 1f), walker.transform.position);
        GameLoop.Seconds(30f);
        Assert.Equal(square.position, walker.transform.position);
        // A Wave destination switches the walker's animator to the waving controller taken from
        // the characters' data.
        Assert.Same(data.wavingFemaleAnimator, walker.animator.runtimeAnimatorController);
    }

    [Fact]
    public void ACrowdPlacesOneIdlePassengerOnEachSpot()
    {
        GameLoop.Reset();
        var manager = Walkers(out var data);
        var idle = new RuntimeAnimatorController();
        GameLoop.Build(() =>
        {
            var crowd = Add<Crowd>("Crowd", new Vector3(10f, 0f, 10f));
            crowd.customFemaleAnimator = idle;
            crowd.compareMaleAnimator = new RuntimeAnimatorController();
            crowd.lookAtPoint = new GameObject("Stage").transform;
            for (int i = 0; i < 3; i++)
            {
                var spot = new GameObject("Spot").transform;
                spot.SetParent(crowd.transform);
                spot.position = new Vector3(i, 0f, 12f);
            }
        });
        GameLoop.Frame();

        // One frame after the crowd is built, each of its three child spots holds one new
        // passenger, in the order the spots were created.
        Assert.Equal(3, manager.passengersList.Count);
        for (int i = 0; i < 3; i++)
        {
            var passenger = manager.passengersList[i];
            Assert.Equal(new Vector3(i, 0f, 12f), passenger.transform.position);
            Assert.Same(idle, passenger.animator.runtimeAnimatorController);
            // Crowd passengers stand still: both the controller and its path follower are
            // disabled.
            Assert.False(passenger.enabled || passenger.pathFollower.enabled);
        }
    }

    [Fact]
    public void CarsTakeTheCrossroadInTurnAndFreeItAfterEachCar()
    {
        GameLoop.Reset();
        var crossroad = Add<Area>("Crossroad");
        crossroad.tag = "Crossroad";
        var box = crossroad.gameObject.AddComponent<BoxCollider>();
        box.isTrigger = true;
        // The trigger box is centred on the origin, so it spans x from -1 to 1.
        box.size = new Vector3(2f, 1f, 2f);
        var cars = new List<Animator>();
        // The second car starts 1.2 behind the first and the third far back; at 0.1 per frame the
        // third needs 110 moving frames to pass x = 2, which leaves the 300 frames room for
        // waiting.
        foreach (float x in new[] { -2f, -3.2f, -9f })
        {
            var car = Add<Animator>("Car", new Vector3(x, 0f, 0f));
            car.gameObject.AddComponent<BoxCollider>();
            car.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            car.gameObject.AddComponent<CarCollisionController>();
            cars.Add(car);
        }

        bool secondWaited = false;
        for (int i = 0; i < 300; i++)
        {
            foreach (var car in cars)
                if (car.enabled) car.transform.position += new Vector3(0.1f, 0f, 0f); // the car's drive animation
            GameLoop.Frame();
            // Records whether the second car was ever held, since a disabled Animator is how a car
            // waits.
            secondWaited |= !cars[1].enabled;
            // The second car may not be driving inside the approach (x above -1.5) while the first
            // has not yet cleared x = 1.5.
            Assert.False(cars[1].enabled && cars[0].transform.position.x < 1.5f && cars[1].transform.position.x > -1.5f);
        }

        Assert.True(secondWaited);
        Assert.All(cars, car => Assert.True(car.transform.position.x > 2f));
        // Once every car has passed x = 2, the crossroad must have been released.
        Assert.True(crossroad.isFree);
    }
}
