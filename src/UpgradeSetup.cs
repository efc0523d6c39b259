/*
 * Serializable pairing of a material with a sprite.
 */
using UnityEngine;

[System.Serializable]
public struct UpgradeSetup{
	public Material material;
    public Sprite render;
}
