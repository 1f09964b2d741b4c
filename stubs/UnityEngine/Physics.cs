// Stand-in for Unity's physics (Unity isn't available here). No simulation: Raycast tests the
// enabled BoxColliders and CharacterControllers of active objects as axis-aligned boxes; a
// Rigidbody keeps what it is told; collisions and triggers are sent by the host with SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody rb) return rb;
                return null;
            }
        }

        /// <summary>World-space centre and half size of the box this collider is tested as.</summary>
        internal virtual void GetBox(out Vector3 center, out Vector3 extents)
        {
            center = transform.position;
            extents = Vector3.zero;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void GetBox(out Vector3 c, out Vector3 extents)
        {
            c = transform.TransformPoint(center);
            Vector3 e = Vector3.Scale(transform.lossyScale, size) / 2;
            extents = new Vector3(Math.Abs(e.x), Math.Abs(e.y), Math.Abs(e.z));
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        internal override void GetBox(out Vector3 c, out Vector3 extents)
        {
            // The center is added in world axes, and radius and height are not scaled, while Unity
            // treats the controller's center as local to its transform.
            c = transform.position + center;
            extents = new Vector3(radius, height / 2, radius);
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public float mass = 1;
        public Vector3 velocity;
        public CollisionDetectionMode collisionDetectionMode;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode.Force) velocity += force * Time.fixedDeltaTime / mass;
            else if (mode == ForceMode.Acceleration) velocity += force * Time.fixedDeltaTime;
            else if (mode == ForceMode.Impulse) velocity += force / mass;
            else velocity += force;
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            // The position is ignored, so no spin results, while Unity also adds torque when the
            // force acts away from the centre of mass.
            AddForce(force, mode);
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0, ForceMode mode = ForceMode.Force)
        {
            Vector3 away = transform.position - explosionPosition;
            if (explosionRadius > 0 && away.magnitude > explosionRadius) return;
            // The full explosionForce is applied anywhere inside the radius, and upwardsModifier
            // tilts the direction upward. Unity weakens the force with distance and applies the
            // modifier by shifting the explosion point down.
            AddForce((away.normalized + Vector3.up * upwardsModifier).normalized * explosionForce, mode);
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;

        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    /// <summary>Built by the host and sent with SendMessage("OnCollisionEnter", collision).</summary>
    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts = new ContactPoint[0];
        public Vector3 impulse;

        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    /// <summary>Built by the host and sent with SendMessage("OnControllerColliderHit", hit).</summary>
    public class ControllerColliderHit
    {
        public CharacterController controller;
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;

        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore) { ignored.Add((collider1, collider2)); ignored.Add((collider2, collider1)); }
            else { ignored.Remove((collider1, collider2)); ignored.Remove((collider2, collider1)); }
        }

        public static bool GetIgnoreCollision(Collider collider1, Collider collider2)
        {
            return ignored.Contains((collider1, collider2));
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(origin, direction, out RaycastHit hit, maxDistance, layerMask);
        }

        /// <summary>The nearest enabled collider of an active object on the mask's layers along the ray; a box the ray starts in is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = direction.normalized;
            bool found = false;
            foreach (Collider col in Engine.AllObjects().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled).ToList())
            {
                col.GetBox(out Vector3 c, out Vector3 e);
                if (!Slab(origin, dir, c - e, c + e, out float dist, out Vector3 normal) || dist > maxDistance) continue;
                if (found && dist >= hitInfo.distance) continue;
                found = true;
                hitInfo = new RaycastHit { collider = col, distance = dist, point = origin + dir * dist, normal = normal };
            }
            return found;
        }

        static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float dist, out Vector3 normal)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            normal = Vector3.zero;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-8f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) { dist = 0; return false; }
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                float sign = -1;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sign = 1; }
                if (t1 > tmin)
                {
                    tmin = t1;
                    normal = new Vector3(i == 0 ? sign : 0, i == 1 ? sign : 0, i == 2 ? sign : 0);
                }
                tmax = Math.Min(tmax, t2);
            }
            dist = tmin;
            return tmin >= 0 && tmin <= tmax;
        }
    }
}
