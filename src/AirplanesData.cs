/*
 * Level asset, created from the Level/Airplanes menu, that holds the airplane prefab list; the
 * nested struct wraps one airplane reference.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AirplanesDataFile", menuName = "Level/Airplanes", order = 3)]
public class AirplanesData : ScriptableObject
{
    public List<Airplane> Airplanes = new List<Airplane>();

    [System.Serializable]
    public struct ld_AirplanePrefab
    {
        public Airplane Airplane;
    }
}
