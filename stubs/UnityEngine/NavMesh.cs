// Stand-in for Unity's navigation (UnityEngine.AI): the plane y = 0 is walkable; paths are straight two-corner lines.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathInvalid }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
        public NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
        public void ClearCorners() => corners = new Vector3[0];
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0f, sourcePosition.z) };
            return Math.Abs(sourcePosition.y) <= maxDistance;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            // Both ends must lie on the walkable plane (within 2 units of y = 0, as Unity maps them onto the mesh).
            bool on = Math.Abs(sourcePosition.y) <= 2f && Math.Abs(targetPosition.y) <= 2f;
            path.corners = on ? new[] { sourcePosition, targetPosition } : new Vector3[0];
            path.status = on ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathInvalid;
            return on;
        }
    }

    // An enabled agent on a live object walks its transform along its path's corners at its speed, once a frame.
    public class NavMeshAgent : Behaviour
    {
        static readonly List<NavMeshAgent> agents = new List<NavMeshAgent>();
        static NavMeshAgent()
        {
            Host.Resetting += agents.Clear;
            Host.EngineFrame += () =>
            {
                agents.RemoveAll(a => a == null);
                foreach (NavMeshAgent a in agents.ToArray()) if (a.enabled && a.gameObject.live) a.Walk();
            };
        }

        public float speed = 3.5f;
        Vector3[] corners = new Vector3[0];
        int next;

        public NavMeshAgent() => agents.Add(this);

        public bool SetPath(NavMeshPath path)
        {
            corners = (Vector3[])path.corners.Clone();
            next = 1;
            return corners.Length > 0;
        }

        void Walk()
        {
            float step = speed * Time.deltaTime;
            while (next < corners.Length && step > 0f)
            {
                Vector3 p = transform.position;
                float d = Vector3.Distance(p, corners[next]);
                transform.position = Vector3.MoveTowards(p, corners[next], step);
                if (d > step) break;
                step -= d;
                next++;
            }
        }
    }
}
