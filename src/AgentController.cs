/*
 * Wraps the NavMeshAgent on the same object (the tow): speed, destination, area mask and the
 * arrival test the airplane's move states poll. The agent is looked up on first use, so the tow
 * can reach it in its own Awake. Setting a destination turns a disabled agent back on.
 */
using UnityEngine;
using UnityEngine.AI;

public class AgentController : MonoBehaviour
{
    // Extra distance past the agent's stopping distance that still counts as arrived.
    public float reachDistanceOffset;
    private NavMeshAgent agent;

    public NavMeshAgent AgentInstance
    {
        get
        {
            if (agent == null)
                agent = GetComponent<NavMeshAgent>();
            return agent;
        }
    }

    public float Speed
    {
        set { AgentInstance.speed = value; }
    }

    public void SetDestination(Transform target)
    {
        SetDestination(target, target.position);
    }

    public void SetDestination(Transform target, Vector3 position)
    {
        AgentInstance.enabled = true;
        AgentInstance.SetDestination(position);
    }

    // "Land" or "Takeoff": the agent then drives on that NavMesh area only.
    public void SetAgentAreaMask(string areaName)
    {
        AgentInstance.areaMask = 1 << NavMesh.GetAreaFromName(areaName);
    }

    public void DisableAgent()
    {
        AgentInstance.enabled = false;
    }

    public bool ReachTarget()
    {
        return !AgentInstance.pathPending && AgentInstance.remainingDistance <= AgentInstance.stoppingDistance + reachDistanceOffset;
    }
}
