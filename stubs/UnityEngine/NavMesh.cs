// Stand-in for the engine's navigation (NavMeshAgent, NavMeshPath, NavMesh): no mesh; a path is a straight line and the agent walks it at speed.
namespace UnityEngine.AI
{
    public class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
    }

    public static class NavMesh
    {
        public static int GetAreaFromName(string areaName)
        {
            switch (areaName)
            {
                case "Walkable": return 0;
                case "Not Walkable": return 1;
                case "Jump": return 2;
                case "Land": return 3;
                case "Takeoff": return 4;
                default: return -1;
            }
        }
    }

    // Speed changes at once (acceleration and angularSpeed are held, not used); the agent faces the way it moves.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, acceleration = 8f, angularSpeed = 120f, stoppingDistance;
        public bool isStopped;
        public int areaMask = -1;
        bool moving;
        Vector3 target;

        public NavMeshPath path { get; private set; } = new NavMeshPath();
        /// <summary>
        /// This is always false here because the path is made at once. In Unity it can be true
        /// after SetDestination while the path is still being computed.
        /// </summary>
        public bool pathPending => false;
        public bool hasPath => moving;
        public Vector3 velocity { get; set; }
        public float remainingDistance => moving ? Vector3.Distance(transform.position, target) : 0f;

        public bool SetDestination(Vector3 destination)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent.");
                return false;
            }
            target = destination;
            moving = true;
            path.corners = new[] { transform.position, destination };
            return true;
        }

        /// <summary>
        /// This always succeeds here. Unity returns false when the point is not near the NavMesh.
        /// </summary>
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            moving = false;
            path.corners = new Vector3[0];
            velocity = Vector3.zero;
            return true;
        }

        void Update()
        {
            velocity = Vector3.zero;
            if (!moving || isStopped) return;
            var position = transform.position;
            var to = target - position;
            float distance = to.magnitude;
            if (distance < 1e-4f)
            {
                moving = false;
                return;
            }
            float step = System.Math.Min(speed * Time.deltaTime, distance - stoppingDistance);
            if (step <= 0f) return;
            var dir = to / distance;
            transform.position = position + dir * step;
            if (Time.deltaTime > 0f) velocity = dir * (step / Time.deltaTime);
            var flat = new Vector3(dir.x, 0f, dir.z);
            if (flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
            if (step >= distance - 1e-4f) moving = false;
        }
    }
}
