// Stand-in for the A* Pathfinding Project's AIPath (the plug-in isn't available here). Paths are
// straight lines: the agent asks its Seeker for a path from its feet to the destination (again
// every repathRate seconds while canSearch), moves its transform along it at maxSpeed on the
// ground plane while canMove, and calls OnTargetReached once per path at its end.
using UnityEngine;

namespace Pathfinding
{
    public class AIPath : MonoBehaviour
    {
        public float maxSpeed = 1;
        public bool canMove = true;
        public bool canSearch = true;
        public float repathRate = 0.5f;
        public float endReachedDistance = 0.2f;
        public Vector3 destination = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
        public CharacterController controller;
        protected Path path;
        Seeker seekerComponent;
        float nextRepath;
        bool reachedEnd;

        protected Seeker seeker
        {
            get
            {
                if (seekerComponent == null) seekerComponent = GetComponent<Seeker>() ?? gameObject.AddComponent<Seeker>();
                return seekerComponent;
            }
        }

        /// <summary>The point the agent is moving toward: the end of its path.</summary>
        public Vector3 steeringTarget
        {
            get { return path == null || path.vectorPath.Count == 0 ? transform.position : path.vectorPath[path.vectorPath.Count - 1]; }
        }

        public Vector3 GetFeetPosition()
        {
            return controller == null ? transform.position : transform.position + controller.center - Vector3.up * controller.height / 2;
        }

        protected virtual void Update()
        {
            if (canSearch && !float.IsInfinity(destination.x) && Time.time >= nextRepath)
            {
                nextRepath = Time.time + repathRate;
                seeker.StartPath(GetFeetPosition(), destination, OnPathComplete);
            }
            if (!canMove || path == null || reachedEnd) return;
            Vector3 offset = steeringTarget - GetFeetPosition();
            offset.y = 0;
            float step = maxSpeed * Time.deltaTime;
            if (offset.magnitude > step)
            {
                transform.position += offset.normalized * step;
                transform.rotation = Quaternion.LookRotation(offset);
                offset -= offset.normalized * step;
            }
            else transform.position += offset;
            if (offset.magnitude <= endReachedDistance)
            {
                reachedEnd = true;
                OnTargetReached();
            }
        }

        public virtual void OnTargetReached() { }

        protected virtual void OnPathComplete(Path newPath)
        {
            path = newPath;
            reachedEnd = false;
        }
    }
}
