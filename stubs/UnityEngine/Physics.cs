// Stand-in for Unity's physics and animation: a floor plane at y = 0, rigidbodies with gravity,
// box and capsule colliders taken as boxes, trigger and collision enter events when two colliders start
// to overlap, ray and sphere casts, and an Animator with damped floats and the state "Grounded".
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64 }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// No step here reads constraints, so nothing is frozen, while Unity freezes rotation on
        /// the flagged axes.
        /// </summary>
        public RigidbodyConstraints constraints;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        /// <summary>A force on a body of mass 1, for one step.</summary>
        public void AddForce(Vector3 force) { velocity = velocity + force * Time.deltaTime; }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        internal virtual Vector3 Center { get { return Vector3.zero; } }
        internal virtual Vector3 Size { get { return Vector3.one; } }

        // The world box: the local box moved and scaled with the object; rotation is left out.
        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 centre = transform.position + transform.rotation * Vector3.Scale(scale, Center);
            Vector3 half = Vector3.Scale(scale, Size) / 2;
            half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
            min = centre - half;
            max = centre + half;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;
        internal override Vector3 Center { get { return center; } }
        internal override Vector3 Size { get { return size; } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = new Vector3(0, 1, 0);
        public float height = 2, radius = 0.5f;
        internal override Vector3 Center { get { return center; } }
        internal override Vector3 Size { get { return new Vector3(2 * radius, Math.Max(height, 2 * radius), 2 * radius); } }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics
    {
        public const int AllLayers = -1;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Active()
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled);
        }

        internal static void Step()
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.velocity = body.velocity + gravity * Time.deltaTime;
                Vector3 p = body.position + body.velocity * Time.deltaTime;
                // The floor holds up the lowest solid collider of the body.
                Collider feet = body.GetComponentsInChildren<Collider>().FirstOrDefault(c => !c.isTrigger && c.enabled);
                if (feet != null)
                {
                    feet.Bounds(out Vector3 min, out Vector3 max);
                    float bottom = min.y - body.position.y + p.y;
                    if (bottom < 0 && min.y >= -0.01f)
                    {
                        p.y -= bottom;
                        if (body.velocity.y < 0) body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
                    }
                }
                body.position = p;
            }

            Collider[] all = Active().ToArray();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.gameObject.GetComponentInParent<Rigidbody>() == null && b.gameObject.GetComponentInParent<Rigidbody>() == null) continue;
                    if (a.transform.root == b.transform.root || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger) { Tell(a, "OnTriggerEnter", b); Tell(b, "OnTriggerEnter", a); }
                    else { Tell(a, "OnCollisionEnter", new Collision { collider = b }); Tell(b, "OnCollisionEnter", new Collision { collider = a }); }
                }
            touching = now;
        }

        // Like Unity, contact messages reach disabled scripts too.
        static void Tell(Collider c, string message, object other)
        {
            foreach (MonoBehaviour b in c.gameObject.GetComponents<MonoBehaviour>())
                if (c.gameObject.activeInHierarchy && !b.destroyed) Host.Send(b, message, other);
        }

        static bool Overlap(Collider a, Collider b)
        {
            a.Bounds(out Vector3 amin, out Vector3 amax);
            b.Bounds(out Vector3 bmin, out Vector3 bmax);
            return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Cast(new Ray(origin, direction), 0, maxDistance, QueryTriggerInteraction.Collide, out hitInfo);
        }

        /// <summary>
        /// layerMask is ignored here, so every active collider can be hit, while Unity hits only
        /// colliders on layers in the mask.
        /// </summary>
        public static bool SphereCast(Ray ray, float radius, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Cast(ray, radius, maxDistance, queryTriggerInteraction, out RaycastHit hit);
        }

        // A sphere cast is a ray cast against boxes grown by the radius; a box the ray starts in is not hit.
        static bool Cast(Ray ray, float radius, float maxDistance, QueryTriggerInteraction triggers, out RaycastHit hit)
        {
            hit = new RaycastHit { distance = float.MaxValue };
            if (ray.direction.y < 0 && ray.origin.y - radius >= 0)
            {
                float d = (ray.origin.y - radius) / -ray.direction.y;
                if (d <= maxDistance) hit = new RaycastHit { distance = d, normal = Vector3.up };
            }
            foreach (Collider c in Active().Where(c => !(c.isTrigger && triggers == QueryTriggerInteraction.Ignore)))
            {
                c.Bounds(out Vector3 min, out Vector3 max);
                Vector3 grow = new Vector3(radius, radius, radius);
                min = min - grow;
                max = max + grow;
                float near = 0, far = maxDistance;
                bool inside = true, miss = false;
                for (int k = 0; k < 3 && !miss; k++)
                {
                    float o = k == 0 ? ray.origin.x : k == 1 ? ray.origin.y : ray.origin.z;
                    float dir = k == 0 ? ray.direction.x : k == 1 ? ray.direction.y : ray.direction.z;
                    float lo = k == 0 ? min.x : k == 1 ? min.y : min.z, hi = k == 0 ? max.x : k == 1 ? max.y : max.z;
                    inside &= o > lo && o < hi;
                    if (Math.Abs(dir) < 1e-6f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / dir, t2 = (hi - o) / dir;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    miss = near > far;
                }
                if (!miss && !inside && near < hit.distance)
                    hit = new RaycastHit { distance = near, normal = -ray.direction };
            }
            return hit.distance <= maxDistance;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) { return state == name; }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public float speed = 1;
        public bool applyRootMotion;

        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0; }

        /// <summary>Moves the value towards its target, most of the way in dampTime seconds.</summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            float current = GetFloat(name);
            float next = dampTime <= 0 ? value : current + (value - current) * Mathf.Clamp(deltaTime / dampTime, 0, 1);
            floats[name] = Math.Abs(next - value) < 0.001f ? value : next;
        }

        /// <summary>
        /// Always reports "Grounded" for any layer, while Unity returns the state the Animator is
        /// actually in.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = "Grounded" }; }
    }
}
