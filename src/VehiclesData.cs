/*
 * Level asset with the bus prefab and its animator controllers, and lists of fuel, stair and
 * baggage vehicle prefabs, each prefab wrapped in a serializable struct.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "VehiclesDataFile", menuName = "Level/Vehicles", order = 5)]
public class VehiclesData : ScriptableObject
{
    public BusController Bus;
    public RuntimeAnimatorController[] busAnimators;
    public List<ld_VehiclePrefab> Fuels = new List<ld_VehiclePrefab>();
    public List<ld_VehiclePrefab> Stairs = new List<ld_VehiclePrefab>();
    public List<ld_VehiclePrefab> Baggages = new List<ld_VehiclePrefab>();

    [System.Serializable]
    public struct ld_VehiclePrefab
    {
        public VehicleController Vehicle;
    }

    /// <summary>
    /// Pairs an animator controller with an Area, while busAnimators above is a plain array of
    /// controllers.
    /// </summary>
    [System.Serializable]
    public struct ld_BusAnimatorStop
    {
        public RuntimeAnimatorController animator;
        public Area area;
    }
}
