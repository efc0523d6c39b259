/*
 * Remembers the last airplane for the runway's collider; not serialized.
 */
using UnityEngine;

public class RunwayCollider : MonoBehaviour
{
    [System.NonSerialized]public Airplane lastAirplane;
}
