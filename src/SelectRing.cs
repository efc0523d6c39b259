/*
 * Spins a ring about its Y axis while holding the X and Z rotation captured in Awake. ShowRing
 * toggles the whole object.
 */
using UnityEngine;

public class SelectRing : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public float rotationSpeed = 20f;

    private Vector3 initRotation;

    private void Awake()
    {
        initRotation = transform.rotation.eulerAngles;
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(0, Time.deltaTime * rotationSpeed, 0);
        // Rebuilding the rotation from the stored X and Z leaves only the yaw changing from frame
        // to frame.
        transform.rotation = Quaternion.Euler(initRotation.x, transform.rotation.eulerAngles.y, initRotation.z);
    }

    public void ShowRing(bool show)
    {
        gameObject.SetActive(show);
    }

}
