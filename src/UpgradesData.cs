/*
 * Level asset holding upgrade arrays for four vehicle kinds and for the terminal, tower and
 * hangar, each sized in the inspector.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "UpgradesDataFile", menuName = "Level/UpgradesData", order = 9)]
public class UpgradesData : ScriptableObject
{
    public ld_VehicleUpgrade[] baggageUpgrades;
    public ld_VehicleUpgrade[] stairUpgrades;
    public ld_FuelUpgrade[] fuelUpgrades;
    public ld_BusUpgrade[] busUpgrades;
    public ld_TerminalUpgrade[] terminalUpgrades;
    public ld_TowerUpgrade[] towerUpgrades;
    public ld_HangarUpgrade[] hangarUpgrades;
}
