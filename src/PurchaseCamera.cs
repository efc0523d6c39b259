/*
 * Spins the object about its own Y axis at rotationSpeed degrees per second, running after the
 * frame's other updates.
 */
using UnityEngine;

public class PurchaseCamera : MonoBehaviour {

    public float rotationSpeed = 15f;

    // Update is called once per frame
    void LateUpdate ()
    {

        transform.Rotate(0,Time.deltaTime*rotationSpeed,0);

    }
}
