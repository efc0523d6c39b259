/*
 * Keeps cars from sharing a crossroad. A car entering a Crossroad trigger claims the area if it is
 * free. If not, the car disables its parent animator and retries in each Update until the area
 * frees up. On exit, the car frees the area only if it is the one it tracked.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

public class CarCollisionController : MonoBehaviour
{
	[NonSerialized]
	public Area checkingArea;
	private bool checkArea;
	private Animator animator;
	
	private void Awake ()
	{
		animator = GetComponentInParent<Animator> ();
	}

	private void Update ()
	{
		CheckArea ();
	}

	private void OnTriggerEnter (Collider other)
	{
		if (other.CompareTag ("Crossroad")) {
			Area area = other.GetComponent<Area> ();
			checkingArea = area;
			if (area.isFree)
				area.isFree = false;
			else {
				// Disabling the animator pauses the car's movement until CheckArea can claim the
				// area.
				animator.enabled = false;
				checkArea = true;
			}
		}
	}
	
	private void OnTriggerExit (Collider other)
	{
		if (other.CompareTag ("Crossroad")) {
			Area area = other.GetComponent<Area> ();
			if (area == checkingArea) {
				area.isFree = true;
				checkingArea = null;
			}
		}
	}

	private void CheckArea ()
	{
		if (checkArea && checkingArea.isFree) {
			checkingArea.isFree = false;
			checkArea = false;
			animator.enabled = true;
		}
	}
}
