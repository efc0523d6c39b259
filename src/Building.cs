/*
 * Base for upgradeable buildings. Level starts at 1, and LevelUp increments it and passes the new
 * level to InitLevel with the upgrade flag, so subclasses apply that level's data and charge its
 * price; then the upgrade sound plays. Subclasses supply the price and the can-upgrade check.
 */
using UnityEngine;

public abstract class Building : ActivableObject
{
    #region Properties

    [HideInInspector] public string buildingName = string.Empty;

    [System.NonSerialized] public int maxLevel;
    [System.NonSerialized] public int _level = 1;
    private static Building _activeBuilding;

    #endregion


    #region Methods

    public int level
    {
        get { return _level; }
        set { _level = value; }
    }

    /// <summary>
    /// Hides the inherited activeBuilding; assigning it also sets InputManager's active object to
    /// the same value.
    /// </summary>
    public static new Building activeBuilding
    {
        get
        {
            return _activeBuilding;
        }
        set
        {
            if (_activeBuilding)
            {
            }

            _activeBuilding = value;

            InputManager.instance.activeObject = value;

            if (_activeBuilding)
            {
            }
        }
    }

    public virtual void UpgradeBuilding()
    {
        LevelUp();
    }

    public void LevelUp()
    {
        InitLevel(++level, true);

        AudioManager.instance.PlayUpgradeSound();
    }

    public abstract int GetNextUpgradePrice();

    public abstract bool CanUpgrade();

    public bool MaxLevel()
    {
        return level >= maxLevel;
    }

    protected virtual void InitLevel(int level, bool isUpgrade = false)
    {
    }
    #endregion
}
