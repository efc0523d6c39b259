using UnityEngine;

public class Trailer : MonoBehaviour {

    [SerializeField]
    public _CharacterController axle;

    // Use this for initialization
    void Start () {
	}

    private float vehicleLength = 1f;
	// Update is called once per frame
	void Update ()
	{
	    transform.rotation = Quaternion.LookRotation(axle.transform.position - transform.position);
	    transform.position = axle.transform.position - transform.forward*vehicleLength;
    }
}
