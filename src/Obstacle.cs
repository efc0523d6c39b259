/*
 * A circular obstacle in the XZ plane used by path building and steering. intersects tests whether
 * segment A→B passes within radius of the centre and stores the closest point on its line.
 * getLastTangentPoint pushes that point out to the circle's edge to give a detour point. Child
 * Obstacles gathered at Start are avoided separately by PathFollower.
 */
using UnityEngine;
using System.Collections.Generic;

public class Obstacle : MonoBehaviour {

    public List<Obstacle> childrenObstacles = new List<Obstacle>();
    public float radius;
    private Vector3 lastIntersection;

	// Use this for initialization
	void Start () {
        foreach (Transform child in transform)
        {
            childrenObstacles.AddRange(child.GetComponents<Obstacle>());
        }
	}
	
	void OnDrawGizmos()
    {
        
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, radius);
    }

	public bool intersects(Vector3 A, Vector3 B)
	{
		Vector3 dist = B - A;

		Line lineFindCollisions = new Line(A.x, A.z, B.x, B.z);

		Vector3 objectPosDistFromWaypointA = transform.position - A;
			
		// Only obstacles nearer to A than B is and lying ahead of A (positive dot product) are
		// tested; ones behind A or farther away than B are ignored.
		if(dist.magnitude > objectPosDistFromWaypointA.magnitude)
		{
			if(Vector3.Dot(dist,objectPosDistFromWaypointA) > 0)
			{
				// Projects the centre onto the segment's line by crossing it with the
				// perpendicular through the centre.
				lastIntersection = lineFindCollisions.getIntersection(lineFindCollisions.getNormalLine(transform.position));
					
				if(Vector3.Distance(lastIntersection, transform.position) < radius)
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	public Vector3 getLastTangentPoint()
	{
        // Uses the point stored by the latest intersects call on this obstacle, so that call must
        // come first.
        lastIntersection = new Vector3(lastIntersection.x, 0, lastIntersection.z);
        Vector3 centre = new Vector3(transform.position.x, 0, transform.position.z);
        // Example: centre (0,0,0), radius 2 and stored point (1,0,0) give (2,0,0).
        Vector3 normalized = (lastIntersection - centre).normalized;

		return centre  + normalized * radius;
	}
}
