/*
 * Builds a detour path from a start position to a finish node. Obstacles from AirportManager are
 * sorted nearest-first, and each one crossing a segment adds a tangent node and splits that
 * segment in two, recursively. The nodes are then ordered by progress along the start–finish line
 * and linked through next. The working state lives in static fields that every call rebuilds.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PathFinder
{
	public static List<Node> path;
	public static List<Obstacle> localObstacles;
    

	public static List<Node> buildPath(Vector3 startPos, Node finishNode)
    {
		path = new List<Node>();
		
		Node start = new Node(startPos);
		// A copy of the finish node, so the linking below leaves the caller's node chain
		// untouched.
		Node finish = new Node(finishNode.pos, finishNode.radius);
		
		path.Add(start);
		path.Add(finish);
		
		localObstacles = new List<Obstacle> (AirportManager.instance.obstaclesList); 
		
		localObstacles.Sort(new DistanceComparer(start.pos));

        findIntersections(start, finish);

        // Sorting replaces insertion order with order along the straight line, putting tangent
        // nodes between start and finish.
        path.Sort(new TangentDistanceComparer(start.pos, finish.pos));

        for (int i = 0; i < path.Count - 1; i++)
        {
            path[i].next = path[i + 1];
           
            Debug.DrawLine(path[i].pos, path[i].next.pos,Color.red, 0.05f, false);
        }
		return path;
	}
	
	static void findIntersections(Node A, Node B)
	{
		for(int i = 0; i < localObstacles.Count; i++)
		{
			Obstacle o = localObstacles[i];
			
			//found an obstacle, search for more
			if(o.intersects(A.pos,B.pos))
			{
				Vector3 oTangent = o.getLastTangentPoint();
				Node newTangent = new Node(oTangent);
				
				path.Add(newTangent);
				
				// Removing the hit obstacle means it is detoured only once and lets the recursion
				// end.
				localObstacles.Remove(o);
				//start from the beginning, but go from A to PointTwo
				findIntersections(A, newTangent);
				//then go from PointTwo to the final destination
				findIntersections(newTangent, B);
			}
		}
	}
}
