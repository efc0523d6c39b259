/*
 * Declares an empty component; Runway picks it up from its children in Awake.
 */
using UnityEngine;

public class AirplaneSpawner : MonoBehaviour
{
}
