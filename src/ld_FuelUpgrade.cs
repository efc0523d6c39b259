/*
 * Serializable upgrade entry: price, work speed, movement speed and capacity.
 */
using UnityEngine;
[System.Serializable]
public struct ld_FuelUpgrade {
    public int price;
    public float workSpeed;
    public float movementSpeed;
    public int capacity;
}
