// Stand-in for the Unity engine: colliders as world-space boxes, raycasts, triggers,
// CharacterController.Move and Rigidbody velocity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Behaviour
    {
        public bool isTrigger;

        internal abstract Vector3 Center { get; }
        internal abstract Vector3 Size { get; }

        // The world-space box around the collider's local box.
        internal (Vector3 min, Vector3 max) Bounds()
        {
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = Center + Vector3.Scale(Size, new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
                Vector3 p = transform.TransformPoint(corner);
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
            return (min, max);
        }

        internal bool Live => !_destroyed && enabled && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 Center => center;
        internal override Vector3 Size => size;
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2;
        public bool isGrounded { get; private set; }
        internal override Vector3 Center => center;
        /// <summary>
        /// The controller is treated as a box with its capsule's width and height, where Unity uses
        /// a capsule.
        /// </summary>
        internal override Vector3 Size => new Vector3(radius * 2, height, radius * 2);

        // A downward move stops on the top of a solid collider beneath.
        public void Move(Vector3 motion)
        {
            isGrounded = false;
            // Only downward motion is checked against colliders in this stub. Unity's Move
            // resolves collisions in every direction and slides along surfaces.
            if (motion.y < 0)
            {
                var (min, max) = Bounds();
                foreach (Collider c in EngineLoop.FindAll<Collider>())
                {
                    if (c.gameObject == gameObject || !c.enabled || c.isTrigger) continue;
                    var (cMin, cMax) = c.Bounds();
                    bool above = min.x < cMax.x && max.x > cMin.x && min.z < cMax.z && max.z > cMin.z;
                    if (above && cMax.y <= min.y + 1e-4f && cMax.y >= min.y + motion.y)
                    {
                        motion.y = Math.Min(0, cMax.y - min.y);
                        isGrounded = true;
                    }
                }
            }
            transform.position = transform.position + motion;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        // The nearest live collider on the ray, triggers included, skipping one that holds the origin.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in EngineLoop.FindAll<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var (min, max) = c.Bounds();
                float t = Entry(origin, dir, min, max);
                if (t >= 0 && t <= best)
                {
                    best = t;
                    hitInfo = new RaycastHit { collider = c, distance = t };
                }
            }
            return hitInfo.collider != null;
        }

        // The distance at which the ray enters the box, or -1 when it misses or starts inside.
        private static float Entry(Vector3 o, Vector3 d, Vector3 min, Vector3 max)
        {
            float near = 0, far = float.PositiveInfinity;
            bool inside = true;
            for (int axis = 0; axis < 3; axis++)
            {
                float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
                float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
                float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                inside &= oa >= lo && oa <= hi;
                if (Math.Abs(da) < 1e-9f)
                {
                    if (oa < lo || oa > hi) return -1;
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return inside || far < near ? -1 : near;
        }

        // After the frame's updates: bodies move by their velocity, then triggers that start or stop
        // overlapping a collider of an object with a CharacterController or Rigidbody are reported.
        internal static void Step(float deltaTime)
        {
            // Bodies only move by their velocity here. A Unity Rigidbody also falls under gravity
            // by default and is pushed out of other colliders.
            foreach (Rigidbody body in EngineLoop.FindAll<Rigidbody>())
                body.transform.position = body.transform.position + body.velocity * deltaTime;

            List<Collider> colliders = EngineLoop.FindAll<Collider>().Where(c => c.enabled).ToList();
            var boxes = colliders.ToDictionary(c => c, c => c.Bounds());
            var bodies = colliders.Where(c => c.gameObject.GetComponent<CharacterController>() != null || c.gameObject.GetComponent<Rigidbody>() != null).ToHashSet();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    var (aMin, aMax) = boxes[a];
                    var (bMin, bMax) = boxes[b];
                    if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && (bodies.Contains(a) || bodies.Contains(b))
                        && aMin.x < bMax.x && aMax.x > bMin.x && aMin.y < bMax.y && aMax.y > bMin.y && aMin.z < bMax.z && aMax.z > bMin.z)
                        now.Add((a, b));
                }
            foreach (var pair in now.Except(_touching).ToList())
                Send(pair, "OnTriggerEnter");
            foreach (var pair in _touching.Except(now).ToList())
                if (pair.Item1.Live && pair.Item2.Live) Send(pair, "OnTriggerExit");
            _touching.Clear();
            _touching.UnionWith(now);
        }

        private static void Send((Collider a, Collider b) pair, string message)
        {
            foreach (MonoBehaviour m in pair.a.gameObject.components.OfType<MonoBehaviour>().ToList()) EngineLoop.Call(m, message, pair.b);
            foreach (MonoBehaviour m in pair.b.gameObject.components.OfType<MonoBehaviour>().ToList()) EngineLoop.Call(m, message, pair.a);
        }
    }
}
