/*
 * A child trigger that counts Character-tagged colliders inside it on the parent
 * VehicleController, but only while stopOnCharacterCollision is set.
 */
using UnityEngine;

public class VehicleCollider : MonoBehaviour
{
    private VehicleController vehicle;

    private void Awake()
    {
        vehicle = GetComponentInParent<VehicleController>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (vehicle.stopOnCharacterCollision && other.CompareTag("Character"))
        {
            // Each entry and each exit also resets characterCollisionDelta to zero, so the count
            // and the delta change together.
            vehicle.characterCollisionCount++;
            vehicle.characterCollisionDelta = 0f;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (vehicle.stopOnCharacterCollision && other.CompareTag("Character"))
        {
            vehicle.characterCollisionCount--;
            vehicle.characterCollisionDelta = 0f;
        }
    }

}
