/*
 * A selectable gate inside a GateArea; highlighting shows its sprite and marks it active, and
 * Awake starts it unhighlighted. The capture methods reserve waypoints along the GatePlace's
 * ordered areas by adding an object to each waypoint's queue. Waypoint drops the object from its
 * queue again when the object leaves its trigger.
 */
using System.Collections.Generic;
using UnityEngine;

public class Gate : MonoBehaviour
{
    #region Properties

    public Airplane airplane;
    public GateArea gateArea;
    [System.NonSerialized] public bool isActive;

    private SpriteRenderer spriteRenderer;
    private Collider collider;
    public bool isFree = true;

    #endregion

    void Awake()
    {
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        gateArea = GetComponentInParent<GateArea>();

        collider = GetComponent<Collider>();

        Highlight(false);
    }

    public void CaptureGateAreas(GameObject gameObject, List<Waypoint> waypointsList)
    {
        foreach(Waypoint waypoint in waypointsList)
        {
            waypoint.queueList.Add(gameObject);
        }
    }

    /// <summary>
    /// Returns the waypoints of the first Length − capturedCount + 1 areas without queuing
    /// anything. For example, 4 areas and capturedCount 2 give indices 0 to 2.
    /// </summary>
    public List<Waypoint> GetGateAreasFromGate(GameObject gameObject, int capturedCount)
    {
        List<Waypoint> waypointList = new List<Waypoint>();

        for(int i = 0; i < gateArea.gatePlace.gateAreas.Length - capturedCount + 1; i++)
        {
            waypointList.Add(gateArea.gatePlace.gateAreas[i].waypoint);
        }

        return waypointList;
    }

    /// <summary>
    /// Walks from this gate's area back to index 0, collecting each waypoint and queuing the object
    /// on it; an area at index 2 yields waypoints 2, 1, 0. If the area is not in gatePlace, it logs
    /// an error and returns an empty list.
    /// </summary>
    public List<Waypoint> CaptureGateAreasToGate(GameObject gameObject)
    {
        List<Waypoint> waypointList = new List<Waypoint>();

        int areaId = System.Array.IndexOf(gateArea.gatePlace.gateAreas, gateArea);

        if(areaId >= 0)
        {
            Waypoint waypoint = null;
            for(int i = areaId; i >= 0; i--)
            {
                waypoint = gateArea.gatePlace.gateAreas[i].waypoint;
                waypointList.Add(waypoint);
                waypoint.queueList.Add(gameObject);
            }
        }
        else
        {
            Debug.LogError("GateArea index was not found");
        }

        return waypointList;
    }

    public void Highlight(bool highlight)
    {
        spriteRenderer.enabled = highlight;
        isActive = highlight;
    }
}
