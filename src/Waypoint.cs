/*
 * Objects queued on this waypoint; each is removed when it leaves the trigger.
 */
using System.Collections.Generic;
using UnityEngine;

public class Waypoint : MonoBehaviour
{
    public List<GameObject> queueList;

    private void OnTriggerExit(Collider other)
    {
        queueList.Remove(other.gameObject);
    }
}
