// Stand-in for the A* Pathfinding Project's Seeker, Path and graph queries (the plug-in isn't
// available here). A path is the straight line from start to end, handed to its callback on the
// next frame; a newer request of the same Seeker cancels an older one. Graph queries answer plain
// values: every point is on a walkable node.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        public List<Vector3> vectorPath = new List<Vector3>();
        public bool error;
        internal bool done;
        internal OnPathDelegate callback;

        public IEnumerator WaitForPath()
        {
            while (!done) yield return null;
        }
    }

    public class Seeker : MonoBehaviour
    {
        static readonly List<(Seeker seeker, Path path)> pending = new List<(Seeker, Path)>();
        Path current;

        static Seeker()
        {
            Engine.Frame += dt =>
            {
                var ready = pending.ToArray();
                pending.Clear();
                foreach (var (seeker, p) in ready)
                {
                    p.done = true;
                    p.error = !seeker || p != seeker.current;
                    if (!p.error) p.callback?.Invoke(p);
                }
            };
            Engine.Unloaded += pending.Clear;
        }

        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback = null)
        {
            var p = new Path { callback = callback };
            p.vectorPath.Add(start);
            p.vectorPath.Add(end);
            current = p;
            pending.Add((this, p));
            return p;
        }
    }

    public class GraphNode
    {
        public bool Walkable = true;
    }

    public struct NNInfo
    {
        public GraphNode node;
        public Vector3 position;
    }

    public class NNConstraint
    {
        public static NNConstraint Default { get { return new NNConstraint(); } }
    }

    public static class PathUtilities
    {
        public static bool IsPathPossible(GraphNode node1, GraphNode node2)
        {
            return node1 != null && node2 != null && node1.Walkable && node2.Walkable;
        }
    }

    /// <summary>The scene's pathfinding graph; active while one is in the scene.</summary>
    public class AstarPath : MonoBehaviour
    {
        public static AstarPath active;

        void Awake()
        {
            active = this;
        }

        public NNInfo GetNearest(Vector3 position, NNConstraint constraint = null)
        {
            return new NNInfo { node = new GraphNode(), position = position };
        }
    }

    /// <summary>A rectangle cut out of the navmesh; plain values.</summary>
    public class NavmeshCut : MonoBehaviour
    {
        public Vector2 rectangleSize = new Vector2(1, 1);

        public void ForceUpdate() { }
    }
}
