// Stand-in for Unity: 2D raycasts against the BoxCollider2Ds of active objects, in world space.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Defines only the members the scripts use; unlike Unity's hit, this one has no fraction,
    /// centroid, transform or rigidbody, and it does not convert to bool.
    /// </summary>
    public abstract class Collider2D : Behaviour
    {
        internal abstract RaycastHit2D? Raycast(Vector2 origin, Vector2 direction, float distance);
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        /// <summary>Slab test in the box's own axes; a ray that starts inside hits at distance 0.</summary>
        internal override RaycastHit2D? Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            Quaternion rotation = transform.rotation;
            Vector2 right = rotation * new Vector3(1, 0), up = rotation * Vector3.up;
            Vector2 local = origin - (Vector2)(transform.position + rotation * (Vector3)offset);
            Vector2 o = new Vector2(Vector2.Dot(local, right), Vector2.Dot(local, up));
            Vector2 d = new Vector2(Vector2.Dot(direction, right), Vector2.Dot(direction, up));
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            Vector2 normal = -direction;
            for (int axis = 0; axis < 2; axis++)
            {
                float half = (axis == 0 ? size.x : size.y) / 2, p = axis == 0 ? o.x : o.y, v = axis == 0 ? d.x : d.y;
                if (Math.Abs(v) < 1e-7f)
                {
                    if (Math.Abs(p) > half) return null;
                    continue;
                }
                float t1 = (-half - p) / v, t2 = (half - p) / v;
                if (Math.Min(t1, t2) > enter)
                {
                    enter = Math.Min(t1, t2);
                    normal = (axis == 0 ? right : up) * -Math.Sign(v);
                }
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            if (enter > exit || exit < 0 || enter > distance) return null;
            if (enter < 0)
                return new RaycastHit2D { collider = this, point = origin, normal = -direction, distance = 0 };
            return new RaycastHit2D { collider = this, point = origin + direction * enter, normal = normal, distance = enter };
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Vector2 normal;
        public float distance;
    }

    public static class Physics2D
    {
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            direction = direction.normalized;
            // No layer mask is applied here, while Unity's RaycastAll called without one skips
            // colliders on the Ignore Raycast layer.
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled)
                .Select(c => c.Raycast(origin, direction, distance)).OfType<RaycastHit2D>()
                .OrderBy(h => h.distance).ToArray();
        }

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity)
        {
            var hits = RaycastAll(origin, direction, distance);
            int count = Math.Min(hits.Length, results.Length);
            Array.Copy(hits, results, count);
            return count;
        }
    }
}
