using UnityEngine;

public class testSpawn2 : MonoBehaviour {
    public Transform destination;
    int delta = 0;

	// Use this for initialization
	void Start () {
        VehicleController obj = VehiclesManager.instance.fuelVehiclesList[0];
        obj.gameObject.SetActive(true);
        GeneralMethods.SetTransform(obj.gameObject, transform);
        obj.SetDestination(destination); 
		}
	
	// Update is called once per frame
	void Update () {
	}
}
