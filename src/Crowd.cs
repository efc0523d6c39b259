/*
 * Fills each child transform of this object with a free passenger that stands still. Each
 * passenger gets a custom animator, chosen by comparing its current controller with a reference
 * male controller, and optionally faces a look-at point.
 */
using UnityEngine;

public class Crowd : MonoBehaviour
{
    public Transform lookAtPoint;
    public RuntimeAnimatorController customMaleAnimator;
    public RuntimeAnimatorController customFemaleAnimator;
    public RuntimeAnimatorController compareMaleAnimator;

    void Start()
    {
        foreach (Transform spot in GetComponentsInChildren<Transform>())
        {
            // GetComponentsInChildren includes this object's own transform, which is skipped so
            // only child spots are used.
            if (spot == transform) continue;
            _CharacterController passenger = CharactersManager.instance.GetFreePassenger();
            // Any controller other than the reference male one gets the female custom controller.
            if (passenger.animator.runtimeAnimatorController == compareMaleAnimator)
            {
                passenger.animator.runtimeAnimatorController = customMaleAnimator;
            }
            else
            {
                passenger.animator.runtimeAnimatorController = customFemaleAnimator;
            }

            GeneralMethods.SetTransform(passenger.gameObject, spot);
            if (lookAtPoint != null)
            {
                passenger.transform.LookAt(lookAtPoint);
            }
            passenger.enabled = false;
            passenger.pathFollower.enabled = false;
        }
    }
}
