/*
 * Terminal building that counts arriving passengers and sends departing ones to buses. Arrivals
 * use two counters: CurrentIncomingCapacity, shown on the status bar, and
 * ReservedIncomingCapacity, which CanAcceptPassengers and GetFreeCapacity check; ReserveSlots
 * raises it and DecreasePassengers lowers it by one. Departing passengers wait in
 * outcomingPassengers, and Update sends them one at a time, at random 0.5–1 s intervals, to a free
 * bus. Upgrades raise MaxIncomingCapacity through InitLevel.
 */
using System.Collections.Generic;
using UnityEngine;

// Terminal
public class Terminal : Building
{
    public enum PuffLocation
    {
        Entry,
        Departures,
        Arrivals,
        Baggage
    }

    #region Properties

    /// <summary>
    /// Default 25 is replaced in Awake by the level-1 upgrade data.
    /// </summary>
    private int maxIncomingCapacity = 25;
    public int MaxIncomingCapacity
    {
        get { return maxIncomingCapacity; }
        // The setter also writes the status bar, so GameUICanvas.instance must exist by this
        // object's Awake.
        set { maxIncomingCapacity = value; UI.Canvas.GameUI.GameUICanvas.instance.statusBar.personsMaxText.Text(maxIncomingCapacity.ToString()); }
    }

    private int currentIncomingCapacity;
    public int CurrentIncomingCapacity
    {
        get { return currentIncomingCapacity; }
        set { currentIncomingCapacity = value; UI.Canvas.GameUI.GameUICanvas.instance.statusBar.personsCurrentText.Text(currentIncomingCapacity.ToString()); }
    }

    private int reservedIncomingCapacity;
    public int ReservedIncomingCapacity
    {
        get { return reservedIncomingCapacity; }
        set { reservedIncomingCapacity = value; }
    }

    public Transform entry;

    public Point arrivalsPoint;
    public Point departuresPoint;
    public Point baggagePoint;
    public Transform baggageDumpPoint;

    public ParticleSystem entryPuffEffect;
    public ParticleSystem departuresPuffEffect;
    public ParticleSystem arrivalsPuffEffect;
    public ParticleSystem baggagePuffEffect;

    /// <summary>
    /// Departing passengers waiting for a bus; the head of the list is always the next one sent.
    /// </summary>
    public List<_CharacterController> outcomingPassengers = new List<_CharacterController>();

    private BusController bus;

    private float spawnDelta = 0;
    /// <summary>
    /// Starts at 1, so the first passenger for a bus waits one second.
    /// </summary>
    private float spawnTime = 1;
    #endregion

    

    void Awake()
    {
        maxLevel = DataManager.instance.LevelData.UpgradesData.terminalUpgrades.Length;
        buildingName = Translator.Instance.GetPhrase("terminal");

        InitLevel(1, false);
    }

    void Start()
    {
        SetStartCurrentCapacity();
    }

    /// <summary>
    /// With passengers waiting, it picks a free bus if none is held. While that bus can load and
    /// still has reserved room, it sends the first queued passenger each time the interval elapses.
    /// If the bus stops loading or fills its reservations, or no free bus exists, the bus is
    /// dropped and the whole queue is cleared. The interval only advances while a bus is held.
    /// </summary>
    void Update()
    {
        if(outcomingPassengers.Count > 0)
        {
            if(bus == null)
            {
                PickBus();
            }

            if(bus != null)
            {
                if(bus.canLoad && !bus.FullReservedCapacity())
                {
                    if(spawnDelta >= spawnTime)
                    {
                        SetAndResetSpawnTime();

                        // The seat is reserved before spawning, so the next frame's
                        // FullReservedCapacity check already counts this passenger.
                        bus.reservedCapacity++;
                        AirportManager.instance.terminal.MakePuff(PuffLocation.Entry);
                        SpawnPassengerToBus();
                    }
                }
                else
                {
                    bus = null;
                    outcomingPassengers.Clear();
                }
                spawnDelta += Time.deltaTime;
            }
            else
            {
                outcomingPassengers.Clear();
            }
        }
        
    }

    /// <summary>
    /// Reads terminalUpgrades[level], the next level's entry, after MaxLevel keeps the index in
    /// range.
    /// </summary>
    public override bool CanUpgrade()
    {
        if(!MaxLevel() && GameManager.instance.EnoughMoney(DataManager.instance.LevelData.UpgradesData.terminalUpgrades[level].price))
        {
            return true;
        }

        return false;
    }

    public override int GetNextUpgradePrice()
    {
        if(!MaxLevel())
        {
            return DataManager.instance.LevelData.UpgradesData.terminalUpgrades[level].price;
        }

        return -1;
    }

    public void MakePuff(PuffLocation location)
    {
        switch(location)
        {
            case PuffLocation.Entry:
                entryPuffEffect.Emit(1);
                break;
            case PuffLocation.Departures:
                departuresPuffEffect.Emit(1);
                break;
            case PuffLocation.Arrivals:
                arrivalsPuffEffect.Emit(1);
                break;
            case PuffLocation.Baggage:
                baggagePuffEffect.Emit(1);
                break;
            default:
                break;
        }
    }

    #region FreeCapacity logic
    /// <summary>
    /// An arrival only raises the current count, not the reserved one; a departing passenger joins
    /// the bus queue.
    /// </summary>
    public void IncreasePassengers(_CharacterController passenger, bool incoming)
    {
        if(incoming)
        {
            CurrentIncomingCapacity++;
        }
        else
        {
            outcomingPassengers.Add(passenger);
        }
    }

    /// <summary>
    /// An arrival releases one reservation, leaving the current count alone; a departure leaves the
    /// queue. fromReserved is not read.
    /// </summary>
    public void DecreasePassengers(_CharacterController passenger, bool incoming, bool fromReserved = false)
    {
        if(incoming)
        {
            ReservedIncomingCapacity--;
        }
        else
        {
            outcomingPassengers.Remove(passenger);
        }
    }

    /// <summary>
    /// Only arrivals are reserved; departures have no limit here.
    /// </summary>
    public void ReserveSlots(bool incoming, int count)
    {
        if(incoming)
        {
            ReservedIncomingCapacity += count;
        }
    }

    /// <summary>
    /// Departures always report full.
    /// </summary>
    public bool FullCapacity(bool incoming)
    {
        if(incoming)
        {
            if(CurrentIncomingCapacity >= MaxIncomingCapacity)
            {
                return true;
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// With a maximum of 25 and 20 reserved, 5 more fit (25 ≤ 25) but 6 do not. Departures are
    /// always accepted.
    /// </summary>
    public bool CanAcceptPassengers(bool incoming, int count)
    {
        if(incoming)
        {
            if(ReservedIncomingCapacity + count <= MaxIncomingCapacity)
            {
                return true;
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Maximum minus reserved for arrivals; departures report 0.
    /// </summary>
    public int GetFreeCapacity(bool incoming)
    {
        if(incoming)
        {
            return MaxIncomingCapacity - ReservedIncomingCapacity;
        }

        return 0;
    }
    #endregion

    /// <summary>
    /// Lowers the current count shown on the status bar by count; the reserved count is not
    /// changed.
    /// </summary>
    public void ReserveIncomingPassengers(int count)
    {
        CurrentIncomingCapacity -= count;
    }

    /// <summary>
    /// Places the head passenger at the entry, shows it walking toward the bus stop and assigns the
    /// bus. It then removes that passenger from the queue, so the next call takes the next one.
    /// Update only calls it with a non-empty queue.
    /// </summary>
    void SpawnPassengerToBus()
    {
        GeneralMethods.SetTransform(outcomingPassengers[0].gameObject, entry);
        outcomingPassengers[0].gameObject.SetActive(true);
        outcomingPassengers[0].WalkAnimation(true);
        outcomingPassengers[0].SetDestination(bus.busStop.transform, true, false, _CharacterController.Direction.FromTerminalToBus);
        outcomingPassengers[0].bus = bus;

        DecreasePassengers(outcomingPassengers[0], false);
    }

    /// <summary>
    /// Returns whatever VehiclesManager gives; a null result makes Update clear the queue.
    /// </summary>
    void PickBus()
    {
        bus = VehiclesManager.instance.GetFreeBus();
    }

    void SetAndResetSpawnTime()
    {
        spawnDelta = 0;
        // Each following passenger waits a random 0.5 to 1 seconds.
        spawnTime = Random.Range(0.5f, 1f);
    }

    /// <summary>
    /// Both counters start at the level's starting value, so that many slots count as taken. Start
    /// runs after Awake, so MaxIncomingCapacity is already set.
    /// </summary>
    void SetStartCurrentCapacity()
    {
        CurrentIncomingCapacity = DataManager.instance.LevelData.VariablesData.startTerminalIncomingCapacity;
        ReservedIncomingCapacity = CurrentIncomingCapacity;
    }

    /// <summary>
    /// Levels are 1-based, so level 1 reads entry 0; the price is deducted only on upgrade.
    /// </summary>
    protected override void InitLevel(int level, bool isUpgrade = false)
    {
        var upgrade = DataManager.instance.LevelData.UpgradesData.terminalUpgrades[level - 1];

        MaxIncomingCapacity = upgrade.incomingCapacity;

        if (isUpgrade)
        {
            GameManager.instance.Money -= upgrade.price;
        }
    }
}
