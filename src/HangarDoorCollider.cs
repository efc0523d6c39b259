/*
 * Hangar door trigger. An airplane entering an in-door trigger opens the in door, and one leaving
 * an out-door trigger closes the out door. The other combinations do nothing.
 */
using UnityEngine;

public class HangarDoorCollider : MonoBehaviour
{
    [HideInInspector] public HangarInOut hangarInOut;

    public bool inDoor;

    void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Airplane"))
        {
            if(inDoor)
            {
                hangarInOut.OpenDoor(true);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(other.CompareTag("Airplane"))
        {

            if(!inDoor)
            {
                hangarInOut.CloseDoor(false);
            }
        }
    }
}
