/*
 * Orders nodes or obstacles by straight-line distance from a fixed observer, nearest first.
 * PathFinder sorts obstacles with it so the closest are tested first.
 */
using UnityEngine;
using System.Collections.Generic;

public class DistanceComparer : IComparer<Node>, IComparer<Obstacle>
{

	private Vector3 observer;
	
	public DistanceComparer(Vector3 observer)
	{
		this.observer = observer;
	}
	
	public int Compare(Node a, Node b)
	{
		return ComparePos(a.pos, b.pos);
	}
	
	public int Compare(Obstacle a, Obstacle b)
	{
		return ComparePos(a.transform.position, b.transform.position);
	}

	
	private int ComparePos(Vector3 a, Vector3 b)
	{
		float distA = Vector3.Distance(observer, a);
		float distB = Vector3.Distance(observer, b);
		
		// Equal distances compare as 0, so their relative order after sorting is not fixed.
		return distA.CompareTo(distB);
	}
}
