/*
 * Exposes fixed Unity layer numbers through static getters: construction 8, buildings 9, ground
 * 10, and UI 5, the layer Unity sets aside for UI by default.
 */
using UnityEngine;

public class LayerManager : MonoBehaviour
{
    private static int layerConstruction = 8;
    private static int layerBuildings = 9;
    private static int layerGround = 10;

    public static int LayerConstruction()
    {
        return layerConstruction;
    }

    public static int LayerUI()
    {
        return 5;
    }

    public static int LayerBuildings()
    {
        return layerBuildings;
    }

    public static int LayerGround()
    {
        return layerGround;
    }
}
