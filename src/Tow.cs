/*
 * Drives a tow's NavMesh agent speed through an AgentController so that tows queue at shared
 * waypoints. Once the agent's path is ready, CaptureWaypoints claims waypoints along its corners
 * from AirportManager. Entering a waypoint trigger stops the tow unless it heads that waypoint's
 * queueList. Update then polls until it reaches the head and restores speed, and leaving the
 * trigger removes it from the queue. Airplane tows also halt on touching a collidable Airplane and
 * resume when it leaves or stops being collidable. normalSpeed and currentSpeed remember which
 * speed to return to after zero-speed stops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tow : MonoBehaviour
{
    public enum TowingObject { None, Airplane, Vehicle };
    [HideInInspector]
    public AgentController agentController;
    public TowingObject towingObject;
    [System.NonSerialized]
    public List<Waypoint> waypointsList = new List<Waypoint>();
    [System.NonSerialized]
    public bool checkWaypointList;
    private HingeJoint hingeJoint;
    private float normalSpeed;
    private float normalAcceleration = 1.5f;
    /// <summary>
    /// True while normalSpeed is the target. SetSpeed clears it, so later resumes use currentSpeed
    /// instead.
    /// </summary>
    private bool isNormalSpeed = true;
    [System.NonSerialized]
    public Collider collider;
    private Waypoint checkingWaypoint;
    private Rigidbody rigidBody;
    /// <summary>
    /// Last speed set by SetNormalSpeed or SetSpeed. SetZeroSpeed leaves it alone so
    /// SetCurrentSpeed can restore it.
    /// </summary>
    private float currentSpeed;
    /// <summary>
    /// Airplane that halted this tow, polled each frame until it is no longer collidable.
    /// </summary>
    private Airplane collideAirplane;

    public float NormalSpeed { get { return normalSpeed; } set { normalSpeed = value; } }

    private void Awake()
    {
        agentController = GetComponent<AgentController>();
        hingeJoint = GetComponent<HingeJoint>();
        collider = GetComponent<Collider>();
        rigidBody = GetComponent<Rigidbody>();

        // Tows whose type is None skip speed and acceleration setup on wake.
        if (towingObject != TowingObject.None) Init();
    }

    private void Update()
    {
        // Both are polls: the first releases a queue wait once this tow heads the queue; the
        // second resumes after a blocking airplane becomes non-collidable.
        CheckWaypointList();
        CheckCollideAirplane();
    }

    private void OnTriggerEnter(Collider other)
    {
        switch (other.tag)
        {
            case "Waypoint":
                // Stored even when no wait is needed; CheckWaypointList(Waypoint) clears it again
                // in that case.
                checkingWaypoint = other.GetComponent<Waypoint>();

                if (checkingWaypoint != null)
                {

                    CheckWaypointList(checkingWaypoint);

                }

                break;
            case "Airplane":
                Airplane airplane = other.GetComponent<Airplane>();
                if (airplane.isCollidable && towingObject == TowingObject.Airplane)
                {
                    // Stops the tow without touching currentSpeed, which SetCurrentSpeed later
                    // restores.
                    agentController.Speed = 0f;
                    collideAirplane = airplane;
                }

                break;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        switch (other.tag)
        {
            case "Waypoint":
                Waypoint waypoint = other.GetComponent<Waypoint>();
                if (waypoint != null)
                {
                    // Removing itself lets the next queued object become queueList[0], which that
                    // object's poll is waiting for.
                    waypoint.queueList.Remove(gameObject);
                    waypointsList.Remove(waypoint);
                }
                break;
            case "Airplane":
                if (towingObject == TowingObject.Airplane)
                {
                    // When the airplane leaves, the tow resumes at currentSpeed unless it is still
                    // behind others at a waypoint. In that case CheckWaypointList reapplies the
                    // zero-speed wait.
                    if (checkingWaypoint != null)
                    {
                        if (CheckWaypointList(checkingWaypoint))
                            SetCurrentSpeed();
                    }
                    else
                    {
                        SetCurrentSpeed();
                    }
                }
                break;
        }
    }

    public void Init()
    {
        InitNormalSpeed();
        SetNormalSpeed();
        SetNormalAcceleration();
    }

    public void EnableTow(bool enable)
    {
        // A disabled collider also stops the waypoint and airplane trigger events for this tow.
        collider.enabled = enable;
        if (!enable) agentController.DisableAgent();
    }

    public void ConnectTow(Airplane airplane)
    {
        // Hinges the tow to the airplane's rigidbody using anchors the airplane provides, and
        // copies the airplane's mass onto the tow.
        hingeJoint.connectedBody = airplane.rigidBody;
        hingeJoint.anchor = airplane.hingeJointAnchor;
        hingeJoint.connectedAnchor = airplane.hingeJointConnectedAnchor;
        rigidBody.mass = airplane.rigidBody.mass;
    }

    public void SetTowPositionToAirplane(Airplane airplane)
    {
        transform.position = airplane.towSpawnPoint.position;
        transform.rotation = airplane.towSpawnPoint.rotation;
    }

    private void CheckCollideAirplane()
    { 
        // collideAirplane is not cleared here, so this resume check runs every frame while that
        // airplane stays non-collidable.
        if(collideAirplane != null && !collideAirplane.isCollidable)
        {
            if (checkingWaypoint != null)
            {
                if (CheckWaypointList(checkingWaypoint))
                    SetCurrentSpeed();
            }
            else
            {
                SetCurrentSpeed();
            }
        }

    }

    public void CheckWaypointList()
    {
        // Passes only once this tow has become queueList[0], for example after the object ahead
        // left the trigger and removed itself.
        if (checkWaypointList && checkingWaypoint != null && checkingWaypoint.queueList.Count > 0 && checkingWaypoint.queueList[0] == gameObject)
        {
            checkingWaypoint = null;
            checkWaypointList = false;

            // Resumes at normalSpeed, or at the speed last given to SetSpeed when isNormalSpeed is
            // false.
            if (isNormalSpeed)
                SetNormalSpeed();
            else
                SetCurrentSpeed();
        }
    }

    /// <summary>
    /// Returns false and zeroes the speed when the tow holds claimed waypoints and is queued at
    /// waypoint behind another object. Example: queueList [otherTow, this] gives index 1 with
    /// another object at the head, so the tow waits. Otherwise it returns true and clears
    /// checkingWaypoint, whether the tow is at the head, not queued there, or holds no claimed
    /// waypoints.
    /// </summary>
    public bool CheckWaypointList(Waypoint waypoint)
    {
        if (waypointsList.Count > 0 && waypoint.queueList.IndexOf(gameObject) >= 0 && waypoint.queueList[0] != gameObject)
        {
            checkWaypointList = true;
            checkingWaypoint = waypoint;
            SetZeroSpeed();

            return false;
        }
        else
        {
            checkingWaypoint = null;

            return true;
        }
    }

    public IEnumerator CaptureWaypoints(bool setNormalSpeed = true)
    {
        while (agentController.AgentInstance.pathPending) yield return new WaitForEndOfFrame();

        Waypoint firstWaypoint = null;
        // Passes the collider's half-diagonal length and the path corners. Any firstWaypoint
        // returned is queue-checked at once, so a tow spawned inside a busy waypoint waits.
        waypointsList = AirportManager.instance.CaptureWaypoints(gameObject, collider.bounds.extents.magnitude, agentController.AgentInstance.path.corners, out firstWaypoint, "Waypoints");
        bool firstWaypointCheck = true;

        if(firstWaypoint != null)
        {
            firstWaypointCheck = CheckWaypointList(firstWaypoint);
        }

    
        // Speed is restored only when the caller asks for it and the first-waypoint check did not
        // hold the tow. Otherwise the zero-speed wait stays in place.
        if (setNormalSpeed && firstWaypointCheck)
        {
            if (isNormalSpeed)
                SetNormalSpeed();
            else
                SetCurrentSpeed();
        }
    }

    public void InitNormalSpeed()
    {
        switch (towingObject)
        {
            case TowingObject.None:
                break;
            case TowingObject.Airplane:
                break;
            case TowingObject.Vehicle:
                break;
        }
    }

    public void SetNewSpeed(float speed)
    {
        // The new target applies to the agent only while normal speed is active. After SetSpeed it
        // waits for the next SetNormalSpeed.
        normalSpeed = speed;

        if (isNormalSpeed)
            SetNormalSpeed();
    }

    public void SetCurrentSpeed()
    {
        agentController.AgentInstance.speed = currentSpeed;
    }

    public void ReleaseWaypoints()
    {
        // Returns the claimed waypoints to AirportManager, then forgets them and any pending wait.
        // The poll needs checkingWaypoint, so it becomes inert.
        AirportManager.instance.ReleaseWaypoints(gameObject, waypointsList);
        waypointsList.Clear();
        checkingWaypoint = null;
    }

    public void SetNormalSpeed()
    {
        isNormalSpeed = true;
        // Both setters record currentSpeed, so a later zero-speed stop can be undone.
        agentController.AgentInstance.speed = normalSpeed;
        currentSpeed = normalSpeed;
    }

    public void SetSpeed(float speed)
    {
        isNormalSpeed = false;
        agentController.AgentInstance.speed = speed;
        currentSpeed = speed;
    }

    public void SetZeroSpeed()
    {
        // Leaves currentSpeed and isNormalSpeed untouched, so SetCurrentSpeed or SetNormalSpeed
        // undoes the stop.
        agentController.AgentInstance.speed = 0f;
    }

    public void SetAcceleration(float acceleration)
    {
        agentController.AgentInstance.acceleration = acceleration;
    }

    public void SetNormalAcceleration()
    {
        agentController.AgentInstance.acceleration = normalAcceleration;
    }

}
