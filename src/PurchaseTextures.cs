/*
 * Serializable pairing of a button sprite with an airplane material.
 */
using UnityEngine;

[System.Serializable]
public struct PurchaseTextures{
	public Sprite buttonImage;
	public Material airplaneTexture;
}
