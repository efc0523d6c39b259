/*
 * Control tower whose level sets airplanesSpeed from the tower upgrade data. Awake applies level 1
 * without charge, and each upgrade deducts its price and pushes the new speed to AirplanesManager.
 * CanUpgrade and GetNextUpgradePrice read the next level's entry; the price is −1 once the tower
 * is at its maximum level.
 */
using UnityEngine;

public class Tower : Building
{
    #region Properties
    [System.NonSerialized] public float airplanesSpeed;
    #endregion

    void Awake()
    {
        maxLevel = DataManager.instance.LevelData.UpgradesData.towerUpgrades.Length;
        buildingName = Translator.Instance.GetPhrase("tower");

        InitLevel(1, false);
    }

    public override bool CanUpgrade()
    {
        if(!MaxLevel() && GameManager.instance.EnoughMoney(DataManager.instance.LevelData.UpgradesData.towerUpgrades[level].price))
        {
            return true;
        }

        return false;
    }

    public override int GetNextUpgradePrice()
    {
        if(!MaxLevel())
        {
            return DataManager.instance.LevelData.UpgradesData.towerUpgrades[level].price;
        }

        return -1;
    }

    protected override void InitLevel(int level, bool isUpgrade = false)
    {
        var upgrade = DataManager.instance.LevelData.UpgradesData.towerUpgrades[level - 1];

        airplanesSpeed = upgrade.airplanesSpeed;

        if (isUpgrade)
        {
            GameManager.instance.Money -= upgrade.price;
            // Only upgrades pass the speed on; the level-1 speed set in Awake is just stored.
            AirplanesManager.instance.SetNewAirplanesSpeed(airplanesSpeed);
        }
    }
}
