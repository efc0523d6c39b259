/*
 * Serializable upgrade entry: price, work speed and movement speed.
 */
using UnityEngine;
[System.Serializable]
public struct ld_VehicleUpgrade {
    public int price;
    public float workSpeed;
    public float movementSpeed;
}
