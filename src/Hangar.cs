/*
 * Hangar building with several bays, each a pair of in and out doors. Level data sets
 * currentMaxCapacity, the number of airplanes accepted. Per-bay counts in currentCapacities track
 * occupants, so GetFreeInOut returns the first bay below both the level cap and the per-bay
 * maximum. CaptureSlot and ReleaseSlot must be paired with the same index. With no upgrade data
 * the level stays 0 and the cap stays 0, so IsFree is false.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class HangarInOut
{
    public int index;
    public Transform hangarIn;
    public Animator doorIn;
    public HangarDoorCollider doorColliderIn;
    public Transform hangarOut;
    public Animator doorOut;
    public HangarDoorCollider doorColliderOut;

    public void OpenDoor(bool inDoor)
    {
        if(inDoor)
        {
            doorIn.SetTrigger("Open");
        }
        else
        {
            doorOut.SetTrigger("Open");
        }
    }

    public void CloseDoor(bool inDoor)
    {
        if(inDoor)
        {
            doorIn.SetTrigger("Close");
        }
        else
        {
            doorOut.SetTrigger("Close");
        }
    }
}

public class Hangar : Building
{

    #region Properties
    /// <summary>
    /// Static, so every hangar shares it; Awake loads it from the level variables.
    /// </summary>
    [System.NonSerialized]public static int reward = 0;

    public HangarInOut[] hangarInOut;

    private int totalmaxAcceptCapacity;
    private int maxAcceptCapacity;

    public int currentMaxCapacity = 0;

    public int[] currentCapacities;

    private int hangarsCount;

    public List<Airplane> airplanesList = new List<Airplane>();
    #endregion

    void Awake()
    {
        maxLevel = DataManager.instance.LevelData.UpgradesData.hangarUpgrades.Length;
        buildingName = Translator.Instance.GetPhrase("hangar");
        reward = DataManager.instance.LevelData.VariablesData.hangarReward;
        // Points each door collider back to its bay, so the triggers open and close that bay's
        // doors.
        foreach(var x in hangarInOut)
        {
            x.doorColliderIn.hangarInOut = x;
            x.doorColliderOut.hangarInOut = x;
        }
    }

    void Start()
    {
        hangarsCount = DataManager.instance.LevelData.VariablesData.hangarsCount;
        maxAcceptCapacity = DataManager.instance.LevelData.VariablesData.hangarMaxCapacity;
        totalmaxAcceptCapacity = DataManager.instance.LevelData.VariablesData.hangarMaxCapacity * hangarsCount;

        // One counter per bay; GetFreeInOut uses the same index into hangarInOut, so that array
        // needs at least hangarsCount entries.
        currentCapacities = new int[hangarsCount];

        if(maxLevel > 0)
        {
            // Level 1 is applied here without charging its price.
            InitLevel(1, false);
        }
        else
        {
            level = 0;
        }
    }

    public bool IsFree()
    {
        return GetCapturedCapacity() < currentMaxCapacity;
    }
    /// <summary>
    /// hangarUpgrades[level] is the next level's entry, since InitLevel reads level − 1; at level 1
    /// it checks the price of level 2. MaxLevel is tested first, so the index stays in range.
    /// </summary>
    public override bool CanUpgrade()
    {
        if(!MaxLevel() && GameManager.instance.EnoughMoney(DataManager.instance.LevelData.UpgradesData.hangarUpgrades[level].price))
        {
            return true;
        }

        return false;
    }

    public override int GetNextUpgradePrice()
    {
        if(!MaxLevel())
        {
            return DataManager.instance.LevelData.UpgradesData.hangarUpgrades[level].price;
        }

        // −1 marks that no further upgrade exists.
        return -1;
    }

    public HangarInOut GetFreeInOut()
    {
        // For example, with a cap of 3, a per-bay maximum of 2 and counts {2,1}, the total 3 is
        // not below 3 and the result is null. Counts {2,0} return bay 1.
        if(GetCapturedCapacity() < currentMaxCapacity)
        {
            for(int i = 0; i < currentCapacities.Length; i++)
            {
                if(currentCapacities[i] < currentMaxCapacity && currentCapacities[i] < maxAcceptCapacity)
                {
                    return hangarInOut[i];
                }
            }
        }

        return null;
    }

    public int GetCapturedCapacity()
    {
        int count = 0;
        foreach(var item in currentCapacities)
        {
            count += item;
        }
        return count;
    }

    public void CaptureSlot(Airplane airplane, int index)
    {
        currentCapacities[index]++;
        airplanesList.Add(airplane);
    }

    public void ReleaseSlot(Airplane airplane, int index)
    {
        currentCapacities[index]--;
        airplanesList.Remove(airplane);
    }

    /// <summary>
    /// Levels are 1-based, so level 1 reads entry 0; the price is deducted only for real upgrades.
    /// </summary>
    protected override void InitLevel(int level, bool isUpgrade = false)
    {
        var upgrade = DataManager.instance.LevelData.UpgradesData.hangarUpgrades[level - 1];

        currentMaxCapacity = upgrade.capacity;

        if(isUpgrade)
        {
            GameManager.instance.Money -= upgrade.price;
        }
    }
}
