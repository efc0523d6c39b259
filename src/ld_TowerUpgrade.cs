/*
 * Serializable upgrade entry: a price and an airplanes speed.
 */
using UnityEngine;
[System.Serializable]
public struct ld_TowerUpgrade {
    public int price;
    public float airplanesSpeed;
}	
