/*
 * Every 31 frames it takes a free passenger, places it at this transform and sends it toward
 * destination, from terminal to airplane.
 */
using UnityEngine;

public class test_spawn : MonoBehaviour {
    public Transform destination;
    int delta = 0;

	// Use this for initialization
	void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
        // The post-increment compares before adding, so the check passes on the 31st call, and the
        // reset to 0 repeats that cycle.
        if (delta++ == 30){
            _CharacterController obj = CharactersManager.instance.GetFreePassenger();
            obj.gameObject.SetActive(true);
            GeneralMethods.SetTransform(obj.gameObject, transform);
            obj.SetDestination(destination, true, false, _CharacterController.Direction.FromTerminalToAirplane);
            delta = 0;
        }
    }
}
