// Engine stand-in (not Unity): plain physics geometry. Colliders are axis-aligned boxes in world
// space; rays, sphere casts, overlaps, triggers, contacts and character moves work on those boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal abstract Vector3 Half { get; }
        internal abstract Vector3 Offset { get; }
        internal Vector3 Center => transform.position + transform.rotation * Offset;
        internal bool Live => enabled && !destroyed && gameObject.inScene && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 Half => size * 0.5f;
        internal override Vector3 Offset => center;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        internal override Vector3 Half => new Vector3(radius, Math.Max(height / 2, radius), radius);
        internal override Vector3 Offset => center;
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        internal override Vector3 Half => new Vector3(radius, Math.Max(height / 2, radius), radius);
        internal override Vector3 Offset => center;
        public CollisionFlags collisionFlags { get; private set; }

        // Moves one axis at a time; a non-trigger collider in the way stops that axis at its face.
        public CollisionFlags Move(Vector3 motion)
        {
            // Move runs here even on a disabled controller or an inactive object, whereas Unity
            // logs an error for an inactive CharacterController and does not move it; there is
            // also no step offset, slope limit or skin width.
            Physics.PushOut(this);
            var flags = CollisionFlags.None;
            var hits = new List<Collider>();
            for (int axis = 0; axis < 3; axis++)
            {
                float d = motion[axis];
                if (d == 0) continue;
                Collider blocker = Physics.Sweep(this, axis, ref d);
                var step = Vector3.zero; step[axis] = d;
                transform.position += step;
                if (blocker == null) continue;
                flags |= axis != 1 ? CollisionFlags.Sides : motion.y < 0 ? CollisionFlags.Below : CollisionFlags.Above;
                hits.Add(blocker);
            }
            // Resting against a floor or ceiling counts too, as the controller's step passes find it.
            float up = 0.01f, down = -0.01f;
            if (Physics.Sweep(this, 1, ref up) != null) flags |= CollisionFlags.Above;
            if (Physics.Sweep(this, 1, ref down) != null) flags |= CollisionFlags.Below;
            collisionFlags = flags;
            foreach (var h in hits)
                Engine.SendToObject(gameObject, "OnControllerColliderHit", new ControllerColliderHit { collider = h, moveDirection = motion.normalized });
            return flags;
        }
    }

    public class ControllerColliderHit
    {
        public Collider collider;
        public Vector3 moveDirection;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic, useGravity = true;
        public float mass = 1;

        public void AddForce(Vector3 force)
        {
            if (!isKinematic) velocity += force * Time.fixedDeltaTime / mass;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider.transform;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        /// <summary>
        /// Gravity is fixed and private in this stub; Unity exposes Physics.gravity, which scripts
        /// may read or change.
        /// </summary>
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        const float Eps = 1e-4f;
        static HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>(), contacts = new HashSet<(Collider, Collider)>();

        internal static void Reset() { triggers.Clear(); contacts.Clear(); }

        static List<Collider> All(int mask = -1) => Engine.objects.Where(g => g.inScene && g.activeInHierarchy && (mask & (1 << g.layer)) != 0)
            .SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled).ToList();

        static bool Overlap(Vector3 ca, Vector3 ha, Vector3 cb, Vector3 hb, float eps)
        {
            for (int i = 0; i < 3; i++) if (Math.Abs(ca[i] - cb[i]) >= ha[i] + hb[i] - eps) return false;
            return true;
        }

        // Ray against a box grown by r; a box that holds the origin is not hit.
        static bool Cast(Vector3 o, Vector3 d, Collider c, float r, out float t, out Vector3 n)
        {
            Vector3 half = c.Half + new Vector3(r, r, r), min = c.Center - half, max = c.Center + half;
            t = 0; n = Vector3.zero;
            if (Overlap(o, Vector3.zero, c.Center, half, 0)) return false;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < min[i] || o[i] > max[i]) return false; continue; }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin) { tmin = t1; n = Vector3.zero; n[i] = d[i] > 0 ? -1 : 1; }
                tmax = Math.Min(tmax, t2);
            }
            t = tmin;
            return tmin <= tmax && tmin >= 0;
        }

        static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hit, float maxDistance, int mask)
        {
            Vector3 d = direction.normalized;
            hit = default;
            float best = maxDistance;
            bool found = false;
            foreach (var c in All(mask))
                if (Cast(origin, d, c, radius, out float t, out Vector3 n) && t <= best)
                {
                    best = t; found = true;
                    hit = new RaycastHit { collider = c, normal = n, point = origin + d * t - n * radius };
                }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Cast(origin, direction, 0, out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Cast(ray.origin, ray.direction, 0, out _, maxDistance, layerMask);
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Cast(origin, direction, radius, out hitInfo, maxDistance, layerMask);

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            foreach (var c in All(layerMask))
            {
                Vector3 near = Vector3.zero, min = c.Center - c.Half, max = c.Center + c.Half;
                for (int i = 0; i < 3; i++) near[i] = Mathf.Clamp(position[i], min[i], max[i]);
                if ((near - position).sqrMagnitude <= radius * radius) return true;
            }
            return false;
        }

        static bool Mine(Component self, Collider c) => c.transform == self.transform || IsUnder(c.transform, self.transform);
        static bool IsUnder(Transform t, Transform root) { for (t = t.parent; t != null; t = t.parent) if (t == root) return true; return false; }

        // How far self may move along one axis before a solid collider stops it; returns the blocker.
        internal static Collider Sweep(Collider self, int axis, ref float d)
        {
            Collider blocker = null;
            Vector3 c0 = self.Center, h = self.Half;
            foreach (var c in All())
            {
                if (c.isTrigger || Mine(self, c) || Overlap(c0, h, c.Center, c.Half, Eps)) continue;
                Vector3 moved = c0; moved[axis] += d;
                if (!Overlap(moved, h, c.Center, c.Half, Eps)) continue;
                float allowed = d > 0 ? (c.Center[axis] - c.Half[axis]) - (c0[axis] + h[axis]) : (c.Center[axis] + c.Half[axis]) - (c0[axis] - h[axis]);
                if (Math.Abs(allowed) <= Math.Abs(d)) { d = Math.Sign(d) == Math.Sign(allowed) ? allowed : 0; blocker = c; }
            }
            return blocker;
        }

        // A controller that overlaps a solid collider (say, after growing) is pushed out the shortest way.
        internal static void PushOut(Collider self)
        {
            foreach (var c in All())
            {
                if (c.isTrigger || Mine(self, c) || !Overlap(self.Center, self.Half, c.Center, c.Half, Eps)) continue;
                var step = Vector3.zero;
                float best = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    float d = self.Center[i] - c.Center[i], pen = self.Half[i] + c.Half[i] - Math.Abs(d);
                    if (pen < best) { best = pen; step = Vector3.zero; step[i] = d >= 0 ? pen : -pen; }
                }
                self.transform.position += step;
            }
        }

        // One fixed step: bodies move, then trigger and contact changes are sent.
        internal static void Simulate(float dt)
        {
            foreach (var rb in Engine.objects.Where(g => g.inScene && g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody>()).ToList())
            {
                if (rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                var col = rb.GetComponent<Collider>();
                for (int axis = 0; axis < 3; axis++)
                {
                    float d = rb.velocity[axis] * dt;
                    if (d == 0) continue;
                    // A blocked body only loses its velocity on that axis; friction, bounciness
                    // and rotation, which Unity's Rigidbody simulates, take no part here.
                    if (col != null && col.enabled && !col.isTrigger && Sweep(col, axis, ref d) != null) { var v = rb.velocity; v[axis] = 0; rb.velocity = v; }
                    var step = Vector3.zero; step[axis] = d;
                    rb.transform.position += step;
                }
            }

            var all = All();
            var nowTriggers = new HashSet<(Collider, Collider)>();
            var nowContacts = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject) continue;
                    // Trigger pairs are reported here even when neither side has a Rigidbody;
                    // Unity sends trigger messages only when one of the two has a Rigidbody or is
                    // a CharacterController.
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (Overlap(a.Center, a.Half, b.Center, b.Half, Eps)) nowTriggers.Add((a, b));
                    }
                    else if (Moving(a) || Moving(b))
                    {
                        if (Overlap(a.Center, a.Half, b.Center, b.Half, -Eps)) nowContacts.Add((a, b));
                    }
                }
            Notify(nowTriggers, triggers, "OnTriggerEnter", "OnTriggerExit", (a, b) => b);
            triggers = nowTriggers;
            // Only OnCollisionEnter is sent; Unity also sends OnCollisionStay and OnCollisionExit,
            // and OnTriggerStay for triggers, none of which this stub raises.
            Notify(nowContacts, contacts, "OnCollisionEnter", null, (a, b) => new Collision { collider = b });
            contacts = nowContacts;
        }

        static bool Moving(Collider c) { var rb = c.attachedRigidbody; return rb != null && !rb.isKinematic; }

        static void Notify(HashSet<(Collider a, Collider b)> now, HashSet<(Collider a, Collider b)> before, string enter, string exit, Func<Collider, Collider, object> arg)
        {
            foreach (var p in now.Where(p => !before.Contains(p)).ToList())
            {
                if (p.a.Live && p.b.Live) Engine.SendToObject(p.a.gameObject, enter, arg(p.a, p.b));
                if (p.a.Live && p.b.Live) Engine.SendToObject(p.b.gameObject, enter, arg(p.b, p.a));
            }
            if (exit == null) return;
            foreach (var p in before.Where(p => !now.Contains(p) && p.a.Live && p.b.Live).ToList())
            {
                Engine.SendToObject(p.a.gameObject, exit, p.b);
                Engine.SendToObject(p.b.gameObject, exit, p.a);
            }
        }
    }
}
