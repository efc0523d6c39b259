/*
 * Finds its spawner, exits and named child points in Awake; children named StartPoint,
 * RunwayCollider and TakeOffPoint must exist. FreeRunway sets whether the runway is free.
 */
using UnityEngine;

public class Runway : MonoBehaviour
{
    #region Properties

    public RunwayExit[] runwayExits;
    public AirplaneSpawner airplaneSpawner;
    public Transform startPoint;
    public Transform takeoffPoint;

    public bool isFree = true;
    private Collider collider;

    #endregion

    void Awake()
    {
        airplaneSpawner = GetComponentInChildren<AirplaneSpawner>();
        runwayExits = GetComponentsInChildren<RunwayExit>();
        startPoint = transform.Find("StartPoint");
        collider = transform.Find("RunwayCollider").GetComponent<Collider>();
        takeoffPoint = transform.Find("TakeOffPoint");
    }

    public void FreeRunway(bool free)
    {
        isFree = free;
    }
}
