/*
 * Links an area to its child gates, its parent GatePlace and its own Waypoint, all found in Awake.
 */
using UnityEngine;

public class GateArea : MonoBehaviour
{
    #region Properties

    public Gate[] gates;
    public GatePlace gatePlace;
    public Waypoint waypoint;

    #endregion

    void Awake()
    {
        gates = GetComponentsInChildren<Gate>();
        gatePlace = GetComponentInParent<GatePlace>();
        waypoint = GetComponent<Waypoint>();
    }
}
