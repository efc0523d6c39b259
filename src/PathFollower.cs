/*
 * Steers a walker or vehicle each FixedUpdate with a small state machine. In particle logic it
 * adds repulsion from neighbours and nearby obstacles to its velocity and accelerates toward the
 * current goal of a PathFinder detour. It also advances through the chain of wayPoint nodes set by
 * SetDestination. A node marked precise hands over to precise positioning, which eases into that
 * node's exact position and rotation. Neighbours come from trigger events, and each step is capped
 * at speedLimit/100.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathFollower : MonoBehaviour
{
	/// <summary>
	/// A point vehicleLength behind the object. With vehicleSteering, the object faces away from it
	/// after each move, then the point is re-placed behind the new pose.
	/// </summary>
	private Vector3 trailerPos;//trailer for orientating vehicle
	public bool vehicleSteering;
	public float vehicleLength = 5f;
	/// <summary>
	/// Displacement per FixedUpdate rather than per second; it is added straight to the position.
	/// </summary>
	private Vector3 vel = new Vector3();
	private Vector3 dir = new Vector3();
	private float acceleration = 0.01f;
	/// <summary>
	/// Divided by 100 to give the largest step per FixedUpdate, and regenerated around globalSpeed
	/// by GenerateSpeedLimit.
	/// </summary>
	public float speedLimit = 1f;
    private float normalSpeedLimit = 1f;
	private SphereCollider collider;
	public bool avoidObstacles=true;
	public bool avoidNeighbors=true;
	public bool freezeOnIdle = true;
	public bool isCollidable = true;
	private float globalSpeed = 1f;
    public CharacterState characterState = CharacterState.particleLogic;

    /// <summary>
    /// Current node of the destination chain. Detour paths are built toward it, while goal walks
    /// that detour's nodes.
    /// </summary>
    public Node wayPoint;
	[System.NonSerialized]
	public List<PathFollower> neighbors = new List<PathFollower>();
	private List<Node> path;
    private Node goal;
	/// <summary>
	/// Copy of wayPoint.pos refreshed each FixedUpdate; it keeps its last value when wayPoint
	/// becomes null.
	/// </summary>
	public Vector3 nodeWP;
	[System.NonSerialized]
	public bool canDespawn;
	/// <summary>
	/// Tolerance for precise arrival: 0.1 units of distance and, scaled by 100, 10 degrees of
	/// rotation.
	/// </summary>
	private float preciseTreshold = 0.1f;

    public float NormalSpeedLimit { get { return normalSpeedLimit; } set { normalSpeedLimit = value; } }

    private void Awake()
    {
        collider = GetComponentInChildren<SphereCollider>();
    }

    public void Start()
	{
		resetTrailerPosition();
	}

	void FixedUpdate()
	{
        if (wayPoint != null) nodeWP = wayPoint.pos;

        switch (characterState)
		{
            case CharacterState.inactive:
                inactive();
                break;
		case CharacterState.particleLogic:
			movement();
			break;
		case CharacterState.precisePositioning:
			precisePositionLogic();
			break;

			}

	}
	
	void OnTriggerEnter(Collider other)
	{
		// Neighbours are collected through this object's trigger, and pruned on exit or when
		// movement finds them inactive.
		if(other.CompareTag("Character") || other.CompareTag("Vehicle"))
		{
			neighbors.Add(other.GetComponent<PathFollower>());
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.CompareTag("Character") || other.CompareTag("Vehicle"))
		{
			neighbors.Remove(other.GetComponent<PathFollower>());
		}
	}


    void GenerateSpeedLimit()
    {
		// Varies the limit by up to ±15% of globalSpeed; example: globalSpeed 1 gives a value
		// between 0.85 and 1.15.
		speedLimit = globalSpeed + (Random.value - 0.5f) * 0.3f * globalSpeed;
    }

	public void SetNewSpeed(float speed)
    {
		globalSpeed = speed;
		GenerateSpeedLimit();
	}

	public void SetDestination(List<Node> positions, bool despawn, bool precise)
	{
		// A new destination cancels precise positioning so that normal movement resumes.
		if(characterState == CharacterState.precisePositioning)
		{
			characterState = CharacterState.particleLogic;
		}

		GenerateSpeedLimit();
		
		// Links the given nodes into a chain that starts at wayPoint. An empty list leaves
		// wayPoint unchanged, and the path is still rebuilt toward it.
		if(positions.Count > 0)
		{
			Node firstNode = positions[0];
			wayPoint = firstNode;
			Node currentNode = firstNode;
			
			for(int i=1; i<positions.Count; i++)
			{
				Node nextNode = positions[i];
				
				currentNode.next = nextNode;
				currentNode = nextNode;
			}
			
			Node lastNode = currentNode;
			// Only the final node takes the precise and despawn flags; earlier nodes keep their
			// own values.
			lastNode.precise = precise;
			lastNode.despawn = despawn;
			despawn = lastNode.despawn;
		}
		canDespawn = false;
		
		refreshPath();
	}
	public void SetDestination(Transform destination, Transform[] midpoints, bool despawn, bool precise)
	{
		List<Node> positions = new List<Node>();
		foreach(Transform t in midpoints)
		{
			//null entries are ignored, enabling the use of more path points than are currently active
			if(t != null)
			{
				positions.Add(new Node(t));
			}
		}
		if(destination != null)
		{
			positions.Add(new Node(destination));
		}
		SetDestination(positions, despawn, precise);
	}
	
	/// <summary>
	/// The entry node uses the given arrival radius; the other nodes keep the default of 0.2.
	/// </summary>
	public void SetDestination(Transform destination, Transform midpoint, Transform entryPoint, float entryPointRadius, bool despawn, bool precise)
	{
		List<Node> positions = new List<Node>();
		
		if(midpoint != null)
		{
			positions.Add(new Node(midpoint));
		}
		if(entryPoint != null)
		{
			positions.Add(new Node(entryPoint, entryPointRadius));
		}
		if(destination != null)
		{
			positions.Add(new Node(destination));
		}
		
		SetDestination(positions, despawn, precise);
	}
	
	public void SetDestination(Transform destination, Transform entryPoint, float entryPointRadius, bool despawn, bool precise)
	{
		List<Node> positions = new List<Node>();
		
		if(entryPoint != null)
		{
			positions.Add(new Node(entryPoint, entryPointRadius));
		}
		if(destination != null)
		{
			positions.Add(new Node(destination));
		}
		
		SetDestination(positions, despawn, precise);
	}
	
	public void SetDestination(Transform destination, Transform midpoint, bool despawn, bool precise)
	{
		List<Node> positions = new List<Node>();
		
		if(midpoint != null)
		{
			positions.Add(new Node(midpoint));
		}
		if(destination != null)
		{
			positions.Add(new Node(destination));
		}
		
		SetDestination(positions, despawn, precise);
	}
	
	public void SetDestination(Transform destination, bool despawn, bool precise)
	{
		List<Node> positions = new List<Node>();

		if(destination != null)
		{
			positions.Add(new Node(destination));
		}
		
		SetDestination(positions, despawn, precise);
	}
	//stops motion immediately
	public void forceStop()
	{
		vel = Vector3.zero;
		dir = Vector3.zero;

        // Velocity and goal are cleared but wayPoint stays. While a wayPoint remains, inactive()
        // switches back to movement on the next step.
        if (freezeOnIdle)
            characterState = CharacterState.inactive;

        goal = null;
	}
	
	public void refreshPath()
	{
        if (wayPoint != null)
        {
            // After sorting, the start position normally comes first at zero distance along the
            // line, so goal begins at path[1]: the nearest detour point or the finish copy.
            path = PathFinder.buildPath(transform.position, wayPoint);
            goal = path[1];
        }
	}
	
	public bool ReachTarget()
    {
		// True whenever goal is null, which happens after the detour is used up, after forceStop,
		// or after a precise arrival.
		if(goal == null) return true;
		else return false;
	}

    void inactive()
    {
        // Wakes the follower as soon as a destination or a leftover goal exists.
        if (wayPoint != null || goal != null) characterState = CharacterState.particleLogic;
    }
	void movement()
	{
		
		if(avoidNeighbors)
		{
			for(int i=0; i<neighbors.Count; i++)
			{
				PathFollower otherChar = neighbors[i];
                if (otherChar.gameObject.activeSelf)
                {
                    // Neighbours almost on top of this one (under 0.01 apart) are skipped, because
                    // avoid divides by their distance.
                    if (Vector3.Distance(otherChar.collider.transform.position, this.collider.transform.position) > 0.01f && otherChar.isCollidable)
                        avoid(otherChar.collider.transform.position, otherChar.collider.radius/5f, 3);
                }
                else
                {
                    // Removing in place shifts the next neighbour into slot i, and i-- keeps the
                    // loop from skipping it.
                    neighbors.Remove(otherChar);
                    i--;
                }

			}
		}
		
		foreach(Obstacle o in AirportManager.instance.obstaclesList)
		{
			float distToObstacle = Vector3.Distance(o.transform.position, transform.position);
			// Obstacles repel only while a goal exists and the follower is within 1.5 radii of the
			// centre. Example: radius 4 starts avoidance at 6 units.
			if(goal != null && distToObstacle < 1.5f*o.radius && avoidObstacles)
			{
                foreach(Obstacle childO in o.childrenObstacles)
                    avoid(childO.transform.position, childO.radius/2f, 6);

				// The main body does not repel when the goal lies within 90% of its radius, so a
				// goal inside an obstacle stays reachable.
				if(Vector3.Distance(goal.pos, o.transform.position) > o.radius*0.9f)
					avoid(o.transform.position, o.radius/2f, 10);
			}
		}
		
		
		if(wayPoint != null)
		{

            // Arrival at wayPoint is tested on the XZ plane only, against the node's own radius.
            if (Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(wayPoint.pos.x, 0, wayPoint.pos.z)) < wayPoint.radius)
            {
                if (wayPoint.precise)
                {
                    characterState = CharacterState.precisePositioning;
                }
                else
                {


                    // A despawn node ends the chain: wayPoint is cleared and canDespawn is raised.
                    if (wayPoint.despawn)
                    {
                        canDespawn = true;
                        wayPoint = null;
                    }
                    else
                    {

                        // Moving to the next node rebuilds the detour path toward it.
                        wayPoint = wayPoint.next;
                        if (wayPoint != null)
                        {
                            refreshPath();
                        }
                        else if (freezeOnIdle) characterState = CharacterState.inactive;
                    }
                }
            }
        }
        else if (freezeOnIdle) characterState = CharacterState.inactive;

        if (goal != null)
		{
			// The goal and the position are flattened to y = 0, so steering and arrival work in
			// the ground plane. This edits the node's stored position.
			goal.pos[1] = 0;
			transform.position = new Vector3(transform.position.x, 0, transform.position.z);
			// dir turns 5% of the way toward the goal direction each step, which smooths turns.
			dir = Vector3.Lerp(dir, (goal.pos - transform.position).normalized, 0.05f);
			
			//if we've reached the current waypoint, set the next 
			//one as the current
			if(Vector3.Distance(transform.position, goal.pos) < goal.radius)
			{
                // Detour nodes are used up in order. After the last one goal becomes null, and the
                // step then shrinks by 10% each update.
                goal = goal.next;
			}
			else
			{
				vel += (dir * acceleration);
			}
		}
		else
		{
			//if there is no goal, the object may as well stop
			vel *= 0.9f;
		}
		
		//if speed is greater than speed limit, make vel = to speed limit
		if( vel.magnitude > (speedLimit/100) )
		{
			// Example: speedLimit 1 caps each step at 0.01 units. y is zeroed after normalising,
			// so any vertical part is dropped and the step can come out shorter.
			vel.Normalize();
			vel[1] = 0;
			vel *= (speedLimit/100);
		}
		
		//update the position
		transform.position += vel;


        // Facing updates only while moving, because LookRotation needs a nonzero direction.
        if (vel != Vector3.zero)
        {
            if (vehicleSteering)
            {
                // Faces from the trailer point to the new position, so the heading follows the
                // motion relative to the rear.
                transform.rotation = Quaternion.LookRotation(transform.position - trailerPos);
                resetTrailerPosition();
            }
            else
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(vel), 0.05f);
        }
	}

    public void resetTrailerPosition()
	{
		// The point is placed vehicleLength straight behind along the current facing.
		trailerPos = transform.rotation * Vector3.back;
		trailerPos *= vehicleLength;
		trailerPos += transform.position;
	}
	
	void avoid(Vector3 obj, float radius, float power)
	{
		// The push grows as (radius/distance)^power; example: radius 0.5 and power 3 give 0.125 at
		// distance 1 and 1 at distance 0.5. Higher powers make the push fade faster outside the
		// radius.
		float forceScalar = Mathf.Pow(radius/Vector3.Distance(transform.position, obj), power);
		// The direction is measured from the child SphereCollider's position, while the distance
		// above uses this transform's position.
		Vector3 radiusVector = (this.collider.transform.position - obj);
		
		radiusVector.Normalize();
		radiusVector *= forceScalar;
		
		vel += radiusVector;
    }

	void precisePositionLogic()
	{
		if(wayPoint != null)
		{
			// Eases 5% toward the node's exact position and rotation each step, bypassing velocity
			// and avoidance.
			transform.position = Vector3.Lerp(transform.position, wayPoint.pos, 0.05f);
			transform.rotation = Quaternion.Lerp(transform.rotation, wayPoint.rotation, 0.05f);
			
			// Finishes within 0.1 units and 10 degrees, then clears wayPoint, goal and velocity so
			// that ReachTarget reports true.
			if(Vector3.Distance(transform.position, wayPoint.pos) < preciseTreshold && Quaternion.Angle(transform.rotation, wayPoint.rotation) < preciseTreshold * 100f)
			{
                if (freezeOnIdle) characterState = CharacterState.inactive;
				wayPoint = null;
				goal = null;
				vel = Vector3.zero;
				
				if(vehicleSteering)
				{
					resetTrailerPosition();
				}
			}
		} 
		else
		{
			Debug.LogError("Attempting precise positioning without a wayPoint!");
		}
	}
}
