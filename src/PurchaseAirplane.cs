/*
 * A purchase-preview airplane. AsignSymbol stores one call-sign character and gives the matching
 * letter renderer that material.
 */
using UnityEngine;

public class PurchaseAirplane : MonoBehaviour
{
    public AirplanesManager.AirplaneModel airplaneModel;
    public MeshRenderer airplaneMeshRenderer;
    public SkinnedMeshRenderer[] lettersPos;

    char[] callSign = new char[6];

    public void AsignSymbol(int index, char symbol, Material material)
    {
        // index must be valid both for the six-slot array and for lettersPos.
        callSign[index] = symbol;
        lettersPos[index].material = material;
        
    }
}
