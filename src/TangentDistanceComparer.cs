/*
 * Orders nodes or obstacles by how far along the observer-to-target line they project: the
 * distance from the observer to the foot of each point's perpendicular. PathFinder uses it to put
 * detour nodes in travel order.
 */
using UnityEngine;
using System.Collections.Generic;

public class TangentDistanceComparer : IComparer<Node>, IComparer<Obstacle>
{
	private Vector3 observer;
	private Line goalLine;
	
	public TangentDistanceComparer(Vector3 observer, Vector3 lookTarget)
	{
		this.observer = observer;
		// The line is built only from the XZ coordinates of the observer and target.
		goalLine = new Line(observer, lookTarget);
	}
	
	public int Compare(Node a, Node b)
	{
		return ComparePos(a.pos, b.pos);
	}
	
	public int Compare(Obstacle a, Obstacle b)
	{
		return ComparePos(a.transform.position, b.transform.position);
	}
	//returns the difference of
	//the tangent distance of a and b
	private int ComparePos(Vector3 a, Vector3 b)
	{
		//get normal lines from the obstacle positions
		Line aNormal = goalLine.getNormalLine(a);
		
		//get the tangent distances
		//distance from observer to the intersection of the normal line and
		//the goal line
		float distA = Vector3.Distance(this.observer, goalLine.getIntersection(aNormal));
		
		Line bNormal = goalLine.getNormalLine(b);
		
		float distB = Vector3.Distance(this.observer, goalLine.getIntersection(bNormal));
		// Example: observer (0,0,0) toward (4,0,4) and point (2,0,0) give a foot at (1,0,1), a
		// distance of about 1.41. Distances are unsigned, so a point behind the observer sorts
		// like one the same distance ahead.
		return distA.CompareTo(distB);
	}
	
	
}
