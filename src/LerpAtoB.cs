/*
 * Moves and turns this object from A toward B in a repeating loop, restarting at A when R is
 * pressed.
 */
using UnityEngine;

public class LerpAtoB : MonoBehaviour {
    public Transform A;
    public Transform B;

    float val;

    public float speed;

	// Use this for initialization
	void Start () {
        val = 0f;
        transform.position =  A.position;
        transform.rotation = A.rotation;

    }

    // Update is called once per frame
    void Update() {
        // Progress grows by speed once per frame rather than per second, so how long one pass
        // takes depends on the frame rate.
        val += speed;
        // Wrapping at 1 makes the motion loop: with speed 0.3, progress runs 0.3, 0.6, 0.9, then
        // about 0.2.
        val %= 1f;
        if (Input.GetKeyDown(KeyCode.R)){
            val = 0f;
        }
        transform.position = Vector3.Lerp(A.transform.position, B.transform.position, val);
        transform.rotation = Quaternion.Lerp(A.rotation, B.rotation, val);
    }
}
