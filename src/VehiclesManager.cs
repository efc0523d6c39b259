/*
 * Creates every service vehicle and bus for the level in Start, from the prefabs and amounts in
 * DataManager's level data, and keeps them in one list per vehicle type. Vehicles beyond each
 * start amount are made hidden and unspawned, so buying one only shows and enables an object that
 * already exists. CanBuyVehicle, BuyVehicle and GetFreeBus then work over those lists, with prices
 * read from the level data on each call. Awake keeps the first instance as the shared one, and
 * Start needs DataManager.instance and AirportManager.instance to be reachable by then.
 */
using System.Collections.Generic;
using UnityEngine;

public class VehiclesManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first VehiclesManager to wake; any later one destroys its own GameObject in
    /// InitInstance.
    /// </summary>
    public static VehiclesManager instance = null;

    public enum VehicleType { Fuel, Baggage, Stairs, Bus }

    public List<VehicleController> fuelVehiclesList = new List<VehicleController>();
    public List<VehicleController> baggageVehiclesList = new List<VehicleController>();
    public List<VehicleController> stairsVehiclesList = new List<VehicleController>();
    public List<VehicleController> busesList = new List<VehicleController>();

    /// <summary>
    /// Indexed by vehicle index, so each array needs at least as many entries as that type's max
    /// amount, because CreateVehicles reads startLocations[i] for every i below it.
    /// </summary>
    public Point[] fuelStartLocations;
    public Point[] baggageStartLocations;
    public Point[] stairStartLocations;

    public Transform fuelRefuelPointIn;
    public Transform fuelRefuelPointOut;

    void Awake()
    {
        InitInstance();
    }

    void Start()
    {
        VehiclesData vehiclesData = DataManager.instance.LevelData.VehiclesData;
        VariablesData variablesData = DataManager.instance.LevelData.VariablesData;

        CreateVehicles(vehiclesData.Fuels, fuelVehiclesList, fuelStartLocations, variablesData.fuelVehicleStartAmount, variablesData.fuelVehicleMaxAmount);
        CreateVehicles(vehiclesData.Baggages, baggageVehiclesList, baggageStartLocations, variablesData.baggageVehicleStartAmount, variablesData.baggageVehicleMaxAmount);
        CreateVehicles(vehiclesData.Stairs, stairsVehiclesList, stairStartLocations, variablesData.stairVehicleStartAmount, variablesData.stairVehicleMaxAmount);
        CreateBuses(vehiclesData.Bus, variablesData.busVehicleStartAmount, variablesData.busVehicleMaxAmount);
    }

    // each vehicle's Awake takes its start location from the list's count, so it is added right after it is made
    void CreateVehicles(List<VehiclesData.ld_VehiclePrefab> prefabs, List<VehicleController> list, Point[] startLocations, int startAmount, int maxAmount)
    {
        for (int i = 0; i < maxAmount; i++)
        {
            Transform start = startLocations[i].transform;
            // Clamping the prefab index makes the last prefab repeat: with 2 prefabs and a max of
            // 4, i = 0, 1, 2, 3 picks prefabs 0, 1, 1, 1.
            VehicleController vehicle = Instantiate(prefabs[Mathf.Min(i, prefabs.Count - 1)].Vehicle, start.position, start.rotation);
            list.Add(vehicle);
            InitVehicle(vehicle, i, startAmount);
        }
    }

    void CreateBuses(BusController prefab, int startAmount, int maxAmount)
    {
        for (int i = 0; i < maxAmount; i++)
        {
            // Each bus is made at the bus stop with its own index, so the bus area needs at least
            // the max bus amount of stops.
            BusStop busStop = AirportManager.instance.busArea.busStops[i];
            BusController bus = Instantiate(prefab, busStop.transform.position, busStop.transform.rotation);
            busesList.Add(bus);
            bus.busStop = busStop;
            InitVehicle(bus, i, startAmount);
        }
    }

    // vehicles past the start amount wait, hidden, to be bought
    void InitVehicle(VehicleController vehicle, int index, int startAmount)
    {
        vehicle.index = index;

        // Example: with a start amount of 2 and a max of 4, indexes 0 and 1 stay active, while 2
        // and 3 are marked unspawned and get their collider and object turned off.
        if (index >= startAmount)
        {
            vehicle.spawned = false;
            vehicle.collider.enabled = false;
            vehicle.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// True only when the type's list holds an unspawned vehicle and there is money for that type's
    /// price. The first unspawned vehicle decides, and a list with every vehicle spawned gives
    /// false.
    /// </summary>
    public bool CanBuyVehicle(VehicleType type)
    {
        foreach (VehicleController vehicle in GetVehiclesList(type))
        {
            if (!vehicle.spawned)
                return GameManager.instance.EnoughMoney(GetBuyPrice(type));
        }
        return false;
    }

    /// <summary>
    /// Takes the price without a money check of its own; CanBuyVehicle is where money is checked.
    /// After Spawn, the vehicle component and its collider are turned back on.
    /// </summary>
    public void BuyVehicle(VehicleController vehicle)
    {
        GameManager.instance.Money -= GetBuyPrice(vehicle.vehicleType);
        vehicle.Spawn();
        vehicle.enabled = true;
        vehicle.collider.enabled = true;
    }

    // a bus that is spawned, loading and not yet full, or null
    public BusController GetFreeBus()
    {
        // The first bus in creation order that passes all three tests wins.
        foreach (BusController bus in busesList)
        {
            if (bus.spawned && bus.canLoad && !bus.FullReservedCapacity())
                return bus;
        }
        return null;
    }

    List<VehicleController> GetVehiclesList(VehicleType type)
    {
        switch (type)
        {
            case VehicleType.Fuel:
                return fuelVehiclesList;
            case VehicleType.Baggage:
                return baggageVehiclesList;
            case VehicleType.Stairs:
                return stairsVehiclesList;
            // Bus falls to the default, so any type other than the first three gets the bus list.
            default:
                return busesList;
        }
    }

    int GetBuyPrice(VehicleType type)
    {
        VariablesData variablesData = DataManager.instance.LevelData.VariablesData;

        switch (type)
        {
            case VehicleType.Fuel:
                return variablesData.fuelVehicleBuyPrice;
            case VehicleType.Baggage:
                return variablesData.baggageVehicleBuyPrice;
            case VehicleType.Stairs:
                return variablesData.stairVehicleBuyPrice;
            // As in GetVehiclesList, any type other than the first three is priced as a bus.
            default:
                return variablesData.busVehicleBuyPrice;
        }
    }

    private void InitInstance()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }
}
