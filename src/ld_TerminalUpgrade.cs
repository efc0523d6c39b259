/*
 * Serializable upgrade entry: a price and an incoming capacity.
 */
using UnityEngine;
[System.Serializable]
public struct ld_TerminalUpgrade {
    public int price;
    public int incomingCapacity;
}	
