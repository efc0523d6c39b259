/*
 * Serializable upgrade entry: a price and a capacity.
 */
using UnityEngine;
[System.Serializable]
public struct ld_HangarUpgrade {
    public int price;
    public int capacity;
}
