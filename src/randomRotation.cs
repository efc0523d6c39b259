/*
 * Jitters the object's yaw by a random angular velocity that is damped each frame.
 */
using UnityEngine;

public class randomRotation : MonoBehaviour {
	private float vel;
	public float speed=1;

	// Update is called once per frame
	void Update () {
		vel += ( Random.value - 0.5f ) * speed ;
		vel /= 1.1f;
		transform.Rotate( Vector3.up , vel );
	}
}
