/*
 * Rotates the object about its z axis by -speed degrees each frame, so the spin rate rises and
 * falls with the frame rate.
 */
using UnityEngine;

public class loadingSpinner : MonoBehaviour
{
    public float speed = 1f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(Vector3.forward, -speed);
    }
}
