/*
 * Activates a hint object unless it has been closed, and each frame pins it to a target transform,
 * projecting world positions to screen space when hintIs3D is set.
 */
using UnityEngine;

public class Hint : MonoBehaviour {
	new Camera camera;
	RectTransform rt;
	public bool shown;
	public bool triggered;
	public bool closed;
	public Transform parent;
	public bool hintIs3D;

	// Use this for initialization
	void Start () {
		camera = Camera.main;
		rt = GetComponent<RectTransform>();
		
	}

	/// <summary>
	/// LateUpdate runs after all Update calls, so the hint uses the target's final position for the
	/// frame.
	/// </summary>
	void LateUpdate() {
		if (parent != null) {
			if (!hintIs3D)
				rt.position = new Vector3 (parent.position.x, parent.position.y, parent.position.z);
			else
				rt.position = camera.WorldToScreenPoint(parent.position);
		}
	}

	public void show () {
		if (!closed) {
			shown = true;
			gameObject.SetActive (true);
		}
	}

	public void hide () {
		gameObject.SetActive (false);
	}

	public void trigger () {
		triggered = true;
	}

	public void close () {
		closed = true;
	}
}
