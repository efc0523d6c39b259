/*
 * Holds the child GateAreas in hierarchy order, found in Awake, plus a speed value.
 */
using UnityEngine;

public class GatePlace : MonoBehaviour
{
    #region Properties

    public GateArea[] gateAreas;

    public float speed = 1;

    #endregion

    void Awake()
    {
        gateAreas = GetComponentsInChildren<GateArea>();
    }
}
