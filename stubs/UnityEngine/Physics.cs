// Stand-in for Unity's engine: plain physics. Bodies move by velocity, drag and gravity and rest on
// static boxes below them; box overlaps give trigger and collision messages; rays hit boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's ForceMode, this enum has no Impulse mode, so a mass-scaled one-off push is
    /// not available.
    /// </summary>
    public enum ForceMode { Force, Acceleration, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// Rotation is never simulated in this stub: angularVelocity and freezeRotation have no
        /// effect, whereas Unity turns bodies by angular velocity unless rotation is frozen.
        /// </summary>
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;
        public bool freezeRotation;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);

        /// <summary>
        /// The velocity changes at once in this stub, whereas Unity gathers forces and applies them
        /// in the next physics step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                default: velocity += force; break;
            }
        }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public bool enabled { get => enabledState; set => enabledState = value; }

        // The body that carries this collider: on its object or the nearest parent.
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        internal abstract (Vector3 min, Vector3 max) Bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        // Placed at the object's world position and rotation, taken axis-aligned.
        internal override (Vector3 min, Vector3 max) Bounds
        {
            get
            {
                Vector3 c = transform.position + transform.rotation * center;
                return (c - size / 2f, c + size / 2f);
            }
        }
    }

    public class Collision
    {
        public GameObject gameObject;
        public Vector3 relativeVelocity;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;
    }

    public static class Physics
    {
        private const float Gravity = -9.81f;
        private const int IgnoreRaycastLayer = 2;
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        private static List<Collider> ActiveColliders()
        {
            var found = new List<Collider>();
            foreach (GameObject go in GameObject.all)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Collider col && col.enabled) found.Add(col);
            return found;
        }

        private static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;

        internal static void Step()
        {
            List<Collider> colliders = ActiveColliders();
            var bodies = new Dictionary<Collider, Rigidbody>();
            foreach (Collider c in colliders) bodies[c] = c.attachedRigidbody;
            var statics = colliders.FindAll(c => !c.isTrigger && bodies[c] == null).ConvertAll(c => c.Bounds);
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
                if (!body.isKinematic) Move(body, colliders.FindAll(c => !c.isTrigger && bodies[c] == body), statics);

            var bounds = new Dictionary<Collider, (Vector3 min, Vector3 max)>();
            foreach (Collider c in colliders) bounds[c] = c.Bounds;
            var now = new HashSet<(Collider, Collider)>();
            var events = new List<(string, Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = bodies[a], rb = bodies[b];
                    if (ra == rb) continue;
                    // Two colliders that have no Rigidbody still raise trigger messages here,
                    // whereas Unity needs a Rigidbody on at least one side.
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !(ra != null && !ra.isKinematic) && !(rb != null && !rb.isKinematic)) continue;
                    if (!Overlap(bounds[a], bounds[b])) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) events.Add((trigger ? "OnTriggerEnter" : "OnCollisionEnter", a, b));
                    else if (!trigger) events.Add(("OnCollisionStay", a, b));
                }
            foreach (var (a, b) in touching)
                if (!now.Contains((a, b)) && bodies.ContainsKey(a) && bodies.ContainsKey(b))
                    events.Add((a.isTrigger || b.isTrigger ? "OnTriggerExit" : "OnCollisionExit", a, b));
            touching = now;

            // Triggers first, then collisions; none about an object that is being destroyed.
            foreach (bool triggers in new[] { true, false })
                foreach (var (message, a, b) in events)
                    if (message.StartsWith("OnTrigger") == triggers && !Dying(a) && !Dying(b))
                    {
                        Deliver(message, a, b, bodies[a], bodies[b]);
                        Deliver(message, b, a, bodies[b], bodies[a]);
                    }
        }

        private static bool Dying(Collider c) => c.gameObject.dying || !c.gameObject.activeInHierarchy;

        /// <summary>
        /// Unlike Unity, a body is only stopped when it falls onto a static box from above; side
        /// hits, hits from below and body-on-body contact do not stop its movement.
        /// </summary>
        private static void Move(Rigidbody body, List<Collider> own, List<(Vector3 min, Vector3 max)> statics)
        {
            float dt = Time.fixedDeltaTime;
            body.velocity *= Math.Max(0f, 1f - body.drag * dt);
            if (body.useGravity) body.velocity.y += Gravity * dt;
            float before = Bottom(own);
            body.position += body.velocity * dt;
            float after = Bottom(own);
            float rest = float.NegativeInfinity;
            foreach (Collider part in own)
            {
                var (omin, omax) = part.Bounds;
                foreach (var (smin, smax) in statics)
                {
                    bool below = omin.x < smax.x && smin.x < omax.x && omin.z < smax.z && smin.z < omax.z;
                    if (below && before >= smax.y - 0.001f && after < smax.y) rest = Math.Max(rest, smax.y);
                }
            }
            if (rest > float.NegativeInfinity)
            {
                body.position += new Vector3(0, rest - after, 0);
                if (body.velocity.y < 0f) body.velocity.y = 0f;
            }
        }

        private static float Bottom(List<Collider> own)
        {
            float bottom = float.PositiveInfinity;
            foreach (Collider c in own) bottom = Math.Min(bottom, c.Bounds.min.y);
            return bottom;
        }

        // The message goes to the collider's object and, for a collider on a child of a body, to the body's object too.
        private static void Deliver(string message, Collider self, Collider other, Rigidbody selfBody, Rigidbody otherBody)
        {
            object argument = other;
            if (message.StartsWith("OnCollision"))
                argument = new Collision
                {
                    gameObject = otherBody != null ? otherBody.gameObject : other.gameObject,
                    relativeVelocity = (otherBody != null ? otherBody.velocity : Vector3.zero) - (selfBody != null ? selfBody.velocity : Vector3.zero),
                };
            Send(self.gameObject, message, argument);
            if (selfBody != null && selfBody.gameObject != self.gameObject) Send(selfBody.gameObject, message, argument);
        }

        private static void Send(GameObject go, string message, object argument)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour) PlayerLoop.Send(c, message, argument);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(origin, direction, out _, maxDistance);

        // The nearest box that the ray enters within the distance; Ignore Raycast is skipped, and so is a box the ray starts in.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float nearest = maxDistance;
            foreach (Collider c in ActiveColliders())
            {
                if (c.gameObject.layer == IgnoreRaycastLayer) continue;
                var (min, max) = c.Bounds;
                float enter = 0f, exit = float.PositiveInfinity;
                if (!Slab(origin.x, d.x, min.x, max.x, ref enter, ref exit) || !Slab(origin.y, d.y, min.y, max.y, ref enter, ref exit) ||
                    !Slab(origin.z, d.z, min.z, max.z, ref enter, ref exit)) continue;
                bool inside = origin.x > min.x && origin.x < max.x && origin.y > min.y && origin.y < max.y && origin.z > min.z && origin.z < max.z;
                if (inside || enter > nearest || enter > exit) continue;
                nearest = enter;
                hitInfo = new RaycastHit { collider = c, distance = enter, point = origin + d * enter };
            }
            return hitInfo.collider != null;
        }

        private static bool Slab(float o, float d, float min, float max, ref float enter, ref float exit)
        {
            if (d == 0f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }
    }
}
