/*
 * Marks a holding spot; any collider leaving its trigger frees it again.
 */
using UnityEngine;

public class HoldingPoint : MonoBehaviour
{
    #region Properties

    public Waypoint waypoint;
    public bool isFree = true;

    #endregion

    private void OnTriggerExit(Collider other)
    {
        isFree = true;
    }
}
