/*
 * Collects every BusStop under this object in Awake.
 */
using UnityEngine;

public class BusArea : MonoBehaviour
{
    #region Properties
    public BusStop[] busStops;
    #endregion

    private void Awake()
    {
        busStops = GetComponentsInChildren<BusStop>();
    }
}
