/*
 * Top-level level asset that bundles references to the eight data assets a level draws on, from
 * waves to global data.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LevelDataFile", menuName = "Level/Data", order = 1)]
public class LevelData : ScriptableObject
{
    public WavesData WavesData;
    public AirplanesData AirplanesData;
    public CharactersData CharactersData;
    public VehiclesData VehiclesData;
    public StatesData StatesData;
    public UpgradesData UpgradesData;
    public VariablesData VariablesData;
    public GlobalData GlobalData;
}
