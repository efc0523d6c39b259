/*
 * Shows object x and disables camera Cam at start, then swaps them back once PressedButton sets
 * skip or time reaches t seconds.
 */
using UnityEngine;


public class Skiper : MonoBehaviour {
public GameObject x;
public Camera Cam;
public float time, t=53;

public bool skip;

	// Use this for initialization
	void Start () {
     
        x.gameObject.SetActive(true);
        Cam.GetComponent<Camera>().enabled = false;

      
	}
        
         
	// Update is called once per frame
	void Update () {
     
        time += Time.deltaTime;
        // After it triggers, the swap repeats every frame, because skip stays true and time keeps
        // growing.
        if (skip|| time>=t) {
            x.gameObject.SetActive(false);
            Cam.GetComponent<Camera>().enabled = true;
        }
	}

    public void PressedButton()
    {
        skip = true;
    }
}
