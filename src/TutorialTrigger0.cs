/*
 * Any collider entering this trigger triggers four informational hints, which Tutorial then shows
 * in turn: money, starRating, peopleInTerminal, planes.
 */
using UnityEngine;

public class TutorialTrigger0 : MonoBehaviour {

	void OnTriggerEnter(Collider other) {
		Tutorial.instance.getHint (Tutorial.tutorialState.money).trigger ();
		Tutorial.instance.getHint (Tutorial.tutorialState.starRating).trigger ();
		Tutorial.instance.getHint (Tutorial.tutorialState.peopleInTerminal).trigger ();
		Tutorial.instance.getHint (Tutorial.tutorialState.planes).trigger ();
	}
}
