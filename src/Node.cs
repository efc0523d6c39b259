/*
 * A path point with a position, an arrival radius (0.2 by default), an optional rotation and flags
 * for despawning or precise final placement. Nodes are chained through next into a linked list
 * that PathFollower walks.
 */
using UnityEngine;

public class Node
{
	public Vector3 pos;

	public bool despawn;
	public bool precise;
	public float radius=0.2f;

    public Quaternion rotation = Quaternion.identity;

	//linked list
	public Node next;

	
	public Node( Vector3 pos )
	{
		this.pos = pos;
	}

    public Node(Vector3 pos, float radius)
    {
        this.pos = pos;
        this.radius = radius;
    }

    /// <summary>
    /// The Transform constructors also copy rotation, which precise positioning turns toward.
    /// </summary>
    public Node( Transform t )
    {
        this.pos = t.position;
        this.rotation = t.rotation;
    }

    public Node(Transform t, float radius)
    {
        this.pos = t.position;
        this.rotation = t.rotation;
        this.radius = radius;
    }

}
