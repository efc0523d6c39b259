/*
 * Any collider entering this trigger triggers Tutorial's terminalDistance hint.
 */
using UnityEngine;

public class TutorialTrigger1 : MonoBehaviour {
	void OnTriggerEnter(Collider other) {
		Tutorial.instance.getHint (Tutorial.tutorialState.terminalDistance).trigger ();
	}
}
