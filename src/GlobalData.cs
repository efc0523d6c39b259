/*
 * Level asset that holds the tow prefab, the coin sound, and upgrade material sets for four
 * vehicle kinds.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GlobalDataFile", menuName = "Level/GlobalData", order = 11)]
public class GlobalData : ScriptableObject
{
    public Tow towPrefab;

    //SFX
    public AudioClip coinSound;

    /// <summary>
    /// Each upgrade array starts with three slots, and the inspector can resize it.
    /// </summary>
    public UpgradeSetup[] stairUpgradesMaterials = new UpgradeSetup[3];
    public UpgradeSetup[] baggageUpgradesMaterials = new UpgradeSetup[3];
    public UpgradeSetup[] fuelUpgradesMaterials = new UpgradeSetup[3];
    public UpgradeSetup[] busUpgradesMaterials = new UpgradeSetup[3];
}
