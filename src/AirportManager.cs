/*
 * Acts as the per-scene hub for airport state. On Awake it registers itself as the shared instance
 * and gathers the runways, gates, obstacles, terminal, tower, bus area and hangar found in the
 * scene, and other code reaches them through instance. Airplanes and vehicles reserve waypoints by
 * adding their GameObject to each waypoint's queueList through the Capture methods and free them
 * with ReleaseWaypoints, while the IsGateAreaPathFree checks read those same queues. Building
 * upgrades check max level and price before levelling up, and the airplane counters drive the
 * status bar and the end of the level.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class AirportManager : MonoBehaviour
{
    public enum Country
    {
        CZ, SK, NE, FR, UK, HU, AT, RO, PO, SW, CR, IT, GE, RU, BE, US, AU, CA, NO
    };

    public enum BuildingType
    {
        None, Terminal, Hangar, Tower
    }
    
    /// <summary>
    /// Set by InitInstance during Awake; other components call through this reference, so it is
    /// usable only after this object's Awake has run.
    /// </summary>
    public static AirportManager instance = null;

    [HideInInspector] public Terminal terminal;             // TERMINAL BUILDING
    [HideInInspector] public Tower tower;                   // TOWER BUILDING
    /// <summary>
    /// Filled in Awake by FindObjectsOfType, overwriting any inspector assignment; isRunwayFree
    /// reads only element 0.
    /// </summary>
    public Runway[] runways;
    public Gate[] gates;
    public Transform fuelMidPoint;
    public Transform fuelRefuelMidPoint;
    public BusArea busArea;
    public Hangar hangar;                                 // HANGAR BUILDING
    /// <summary>
    /// Not serialized, so it is not saved with the scene and stays 0 unless assigned at runtime.
    /// </summary>
    [System.NonSerialized] public int maxHangarTotalCapacity;  // TOTAL CAPACITY FROM ALL HANGARS
    /// <summary>
    /// Replaced in Awake by the Obstacles found in the scene, so entries added in the inspector are
    /// discarded.
    /// </summary>
    public List<Obstacle> obstaclesList = new List<Obstacle>();

    public List<Airplane> ActiveAirplanesList = new List<Airplane>();

    private int airplanesLeft;
    /// <summary>
    /// Any assignment that leaves the count at zero or below ends the level, except on levels 4 and
    /// 9, where the second stage of ScriptingLevel04 starts instead; decrementing from 1 to 0 fires
    /// it, while 3 to 2 only stores the value.
    /// </summary>
    public int AirplanesLeft 
    {
        get { return airplanesLeft; }
        set 
        { 
            airplanesLeft = value;
            if (airplanesLeft <= 0)
            {
                // END OF THE LEVEL IF NO MORE AIRPLANES
                if (GameManager.instance.IsLevel(4) || GameManager.instance.IsLevel(9))
                    ScriptingManager.instance.ScriptingLevel04.StartStage2();
                else
                    GameManager.instance.EndOfLevel();
            }
        } 
    }
    
    public ParticleSystem fuelPuffIn;
    public ParticleSystem fuelPuffOut;
    public ParticleSystem busPuffIn;
    public ParticleSystem busPuffOut;
    
    public bool airplanesHighlightedForHandlingByVehicle = false;

    public IDictionary<string, int> agentTypes = new Dictionary<string, int>();

    private int airplanesTookOffCount;
    /// <summary>
    /// Setting it also rewrites the status bar's current-airplanes text, so changes should go
    /// through the property rather than the field.
    /// </summary>
    public int AirplanesTookOffCount
    {
        get { return airplanesTookOffCount; } 
        set 
        { 
            airplanesTookOffCount = value;
            UI.Canvas.GameUI.GameUICanvas.instance.statusBar.airplanesCurrentText.Text(airplanesTookOffCount.ToString(), true);
        }
    }

    void Awake()
    {
        // InitInstance runs first so instance is set before the scene lookups below.
        InitInstance();
        InitAgentTypes();
        
        runways = FindObjectsOfType<Runway>();
        gates = FindObjectsOfType<Gate>();
        obstaclesList = FindObjectsOfType<Obstacle>().ToList();

        terminal = FindObjectOfType<Terminal>();
        tower = FindObjectOfType<Tower>();
        busArea = FindObjectOfType<BusArea>();
        hangar = FindObjectOfType<Hangar>();
    }

    void Start()
    {
        // Assigns the backing field directly, so a wave total of 0 here does not trigger the
        // end-of-level logic in the AirplanesLeft setter.
        airplanesLeft = WavesManager.instance.CountAirplanes();
    }

    /// <summary>
    /// Matches on the GameObject name, so id 3 finds the gate named "Gate 3"; with no match it logs
    /// an error and returns null, which callers must handle.
    /// </summary>
    public Gate GetGateByID(int id)
    {
        foreach (Gate gate in gates)
        {
            if (gate.name == "Gate " + id)
            {
                return gate;
            }
        }
        Debug.LogError("Gate has not been found.");
        return null;
    }

    private void Update()
    {
    }

    public void DeselectAllPlanes()
    {
        // Clears the vehicle-handling flag on every active airplane and the shared highlight flag
        // together, so both stay in step.
        foreach (Airplane air in AirportManager.instance.ActiveAirplanesList)
        {
            air.EnabledForHandlingFromVehicle = false;
        }
        airplanesHighlightedForHandlingByVehicle = false;
    }

    // RETURN IF THE BUILDING IS ON MAX LEVEL
    public bool MaxLevelOfBuilding(BuildingType type)
    {
        // BuildingType.None falls to the default and reports true, so it counts as fully upgraded.
        switch (type)
        {
            case BuildingType.Hangar:
                return hangar.MaxLevel();
            case BuildingType.Terminal:
                return terminal.MaxLevel();
            case BuildingType.Tower:
                return tower.MaxLevel();
            default:
                return true;
        }
    }

    public bool isRunwayFree()
    {
        return runways[0].isFree;
    }

    // LEVEL UP BUILDING
    public void UpgradeBuilding(BuildingType type)
    {
        // Each branch checks MaxLevel before looking up the price, then indexes the price table by
        // the building's current level, so a hangar at level 0 costs hangarUpgrades[0].price;
        // LevelUp runs only when EnoughMoney returns true, and None does nothing.
        switch (type)
        {
            case BuildingType.Hangar:
            {
                if(!hangar.MaxLevel())
                {
                    if (GameManager.instance.EnoughMoney(DataManager.instance.LevelData.UpgradesData.hangarUpgrades[hangar.level].price))
                        hangar.LevelUp();
                }
                break;
            }
            case BuildingType.Terminal:
            {
                if (!terminal.MaxLevel())
                {
                    if (GameManager.instance.EnoughMoney(DataManager.instance.LevelData.UpgradesData.terminalUpgrades[terminal.level].price))
                        terminal.LevelUp();
                }
                break;
            }
            case BuildingType.Tower:
            {
                if (!tower.MaxLevel())
                {
                    if (GameManager.instance.EnoughMoney(DataManager.instance.LevelData.UpgradesData.towerUpgrades[tower.level].price))
                        tower.LevelUp();
                }
                break;
            }
        }
    }
    
    /// <summary>
    /// planeIndex is not used; the result is the free state of the runway assigned to the given
    /// airplane.
    /// </summary>
    public bool CanSpawnAirplane(Airplane airplane = null, int planeIndex = -1)
    {
        if (airplane.runway.isFree)
        {   
            return true;
        }
        return false;
    }

    /// <summary>
    /// With true, only free gates are highlighted and occupied ones keep their current state; with
    /// false, every gate is unhighlighted.
    /// </summary>
    public void HighlightFreeGates(bool highlight)
    {
        foreach (Gate gate in gates)
        {
            if(highlight == true)
            {
                if(gate.isFree == true)
                    gate.Highlight(true);

            }
            else
            {
                gate.Highlight(false);
            }
        }
    }

    /// <summary>
    /// Appends the object to the queue of every waypoint-tagged collider within overlapRadius on
    /// the given layer, not just the returned one, and returns the first such waypoint in the
    /// overlap result, or null if none; more than one overlap only logs a warning.
    /// </summary>
    public Waypoint TestIfInWaypoint(GameObject gameObject, float overlapRadius, string layer = "Waypoints")
    {
        int layerMask = 1 << LayerMask.NameToLayer(layer);
        Collider[] hitColliders = Physics.OverlapSphere(gameObject.transform.position, overlapRadius, layerMask);
        Waypoint firstWaypoint = null;
        bool first = true;
        if (hitColliders.Length > 1)
        {
            Debug.LogWarning("Overlap waypoints count is more than 1");
        }
        foreach (Collider h in hitColliders)
        {
            if(h.CompareTag("Waypoint"))
            {
                Waypoint waypoint = h.GetComponent<Waypoint>();
                waypoint.queueList.Add(gameObject);
                if(first == true)
                {
                    first = false;
                    firstWaypoint = waypoint;
                }
            }
        }
        return firstWaypoint;
    }

    public List<Waypoint> CaptureWaypoints(GameObject gameObject, float overlapRadius, Vector3[] corners, out Waypoint firstWaypoint, string layer = "Waypoints")
    {
        List<Waypoint> waypointsList = new List<Waypoint>();

        // The waypoint returned here already has the object queued, which is why the loop below
        // skips it.
        firstWaypoint = TestIfInWaypoint(gameObject, overlapRadius, layer);

        // For n corners, casts n-1 rays, one per segment from corners[i] to corners[i+1] with the
        // segment length as range, so three corners give two segments.
        for (int i = 0; i < corners.Length - 1; i++)
        {
            // Hits are sorted by distance so each segment's waypoints are queued and listed in
            // travel order.
            RaycastHit[] hits = Physics.RaycastAll(corners[i], corners[i + 1] - corners[i], Vector3.Distance(corners[i], corners[i + 1]), 1 << LayerMask.NameToLayer(layer)).OrderBy(h => h.distance).ToArray();
            foreach (RaycastHit h in hits)
            {
                Waypoint waypoint = h.transform.GetComponent<Waypoint>();
                if (waypoint != firstWaypoint)
                {
                    waypoint.queueList.Add(gameObject);
                    waypointsList.Add(waypoint);
                }
            }
        }

        return waypointsList;
    }
    
    /// <summary>
    /// Same as the corner version, but with a single segment from source to target.
    /// </summary>
    public List<Waypoint> CaptureWaypoints(GameObject gameObject, float overlapRadius, Vector3 source, Vector3 target, out Waypoint firstWaypoint, string layer = "Waypoints")
    {
        List<Waypoint> waypointsList = new List<Waypoint>();

        firstWaypoint = TestIfInWaypoint(gameObject, overlapRadius, layer);

        RaycastHit[] hits = Physics.RaycastAll(source, target - source, Vector3.Distance(source, target), 1 << LayerMask.NameToLayer(layer)).OrderBy(h => h.distance).ToArray();
        foreach (RaycastHit h in hits)
        {
            Waypoint waypoint = h.transform.GetComponent<Waypoint>();
            if (waypoint != firstWaypoint)
            {
                waypoint.queueList.Add(gameObject);
                waypointsList.Add(waypoint);
            }
        }

        return waypointsList;
    }

    /// <summary>
    /// Queues the object on an already known list of waypoints, without any physics query.
    /// </summary>
    public void CaptureWaypoints(GameObject gameObject, List<Waypoint> waypoints)
    {
        foreach (Waypoint wp in waypoints)
        {
            wp.queueList.Add(gameObject);
        }
    }

    /// <summary>
    /// Removes one occurrence of the object from each waypoint's queue; pairs with the Capture
    /// methods, since a waypoint left with entries makes IsGateAreaPathFree report false.
    /// </summary>
    public void ReleaseWaypoints(GameObject gameObject, List<Waypoint> waypoints)
    {
        foreach (Waypoint wp in waypoints)
        {
            wp.queueList.Remove(gameObject);
        }
    }

    /// <summary>
    /// Free only when every waypoint queue is empty; an empty list counts as free.
    /// </summary>
    public bool IsGateAreaPathFree(List<Waypoint> gateAreasList)
    {
        foreach (Waypoint wp in gateAreasList)
        {
            if (wp.queueList.Count > 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Allows the path when the object itself heads each non-empty queue, so the first to capture a
    /// waypoint holds it; a queue [A, B] is free for A and blocked for B.
    /// </summary>
    public bool IsGateAreaPathFree(GameObject gameObject, List<Waypoint> gateAreasList)
    {
        foreach (Waypoint wp in gateAreasList)
        {
            if (wp.queueList.Count > 0 && wp.queueList[0] != gameObject)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Emits a single particle from the entry or exit fuel puff system.
    /// </summary>
    public void MakeFuelPuff(bool inPuff)
    {
        if (inPuff)
            fuelPuffIn.Emit(1);
        else
            fuelPuffOut.Emit(1);

    }

    /// <summary>
    /// Emits a single particle from the entry or exit bus puff system.
    /// </summary>
    public void MakeBusPuff(bool inPuff)
    {
        if (inPuff)
            busPuffIn.Emit(1);
        else
            busPuffOut.Emit(1);

    }

    private void InitAgentTypes()
    {
        // Maps agent names to ids: Humanoid to 0 and Airplane to 1.
        agentTypes["Humanoid"] = 0;
        agentTypes["Airplane"] = 1;
    }

    private void InitInstance()
    {
        // Keeps the first manager as instance and destroys the GameObject of any later one; unlike
        // AudioManager it is not kept across scene loads, so each scene brings its own.
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);
    }
}
