// Stand-in for the Unity engine's physics (plain boxes, for running the game's scripts outside Unity).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        internal static readonly List<Rigidbody> all = new List<Rigidbody>();

        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;

        public Rigidbody()
        {
            all.Add(this);
        }
    }

    public class Collider : Component
    {
        internal static readonly List<Collider> all = new List<Collider>();

        public bool isTrigger;
        public bool enabled = true;
        internal Vector3 min, max;

        public Collider()
        {
            all.Add(this);
        }

        internal virtual void UpdateBox()
        {
            min = max = transform.position;
        }

        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override void UpdateBox()
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.position + transform.rotation * Vector3.Scale(center, s);
            Vector3 e = Vector3.Scale(size, s) * 0.5f;
            // Only the center turns with the object: the extents stay axis-aligned, unlike Unity,
            // where a BoxCollider's box rotates with its transform.
            e = new Vector3(Math.Abs(e.x), Math.Abs(e.y), Math.Abs(e.z));
            min = c - e;
            max = c + e;
        }
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public struct LayerMask
    {
        static int next = 8;
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };

        public static int NameToLayer(string layerName)
        {
            int layer;
            // An unknown name is given the next free number from 8 up and kept, while Unity
            // returns -1 for a layer name that is not defined.
            if (!layers.TryGetValue(layerName, out layer)) layers[layerName] = layer = next++;
            return layer;
        }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();

        static bool Live(Collider c)
        {
            return c.enabled && c.gameObject.activeInHierarchy;
        }

        static bool Overlap(Collider a, Collider b)
        {
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;
        }

        static (Collider, Collider) Pair(Collider a, Collider b)
        {
            return RuntimeHelpers.GetHashCode(a) < RuntimeHelpers.GetHashCode(b) ? (a, b) : (b, a);
        }

        static float Axis(Vector3 v, int k)
        {
            return k == 0 ? v.x : k == 1 ? v.y : v.z;
        }

        internal static void Step(float dt)
        {
            Rigidbody.all.RemoveAll(b => b == null);
            Collider.all.RemoveAll(c => c == null);
            var moved = new Dictionary<Rigidbody, float>();
            foreach (Rigidbody body in Rigidbody.all)
            {
                if (body.isKinematic || !body.gameObject.activeInHierarchy) continue;
                if (body.useGravity) body.velocity += new Vector3(0, -9.81f * dt, 0);
                if (body.angularVelocity.magnitude > 7f) body.angularVelocity = body.angularVelocity.normalized * 7f;
                Transform tm = body.transform;
                moved[body] = body.velocity.y * dt;
                tm.position += body.velocity * dt;
                tm.rotation = Quaternion.Euler(body.angularVelocity * (Mathf.Rad2Deg * dt)) * tm.rotation;
            }

            List<Collider> live = Collider.all.FindAll(Live);
            foreach (Collider c in live) c.UpdateBox();

            // A moving body is pushed out of each solid box it meets, along y when it came from above, else along the shallowest axis.
            var grounded = new HashSet<Rigidbody>();
            var touching = new HashSet<(Collider, Collider)>();
            var hits = new List<(Collider, Collider)>();
            foreach (Collider a in live)
            {
                Rigidbody body = a.attachedRigidbody;
                if (a.isTrigger || body == null || !moved.ContainsKey(body)) continue;
                foreach (Collider b in live)
                {
                    if (b.isTrigger || b.attachedRigidbody == body || !Overlap(a, b)) continue;
                    float down = b.max.y - a.min.y, up = a.max.y - b.min.y;
                    float right = b.max.x - a.min.x, left = a.max.x - b.min.x;
                    float front = b.max.z - a.min.z, back = a.max.z - b.min.z;
                    float px = Math.Min(right, left), py = Math.Min(down, up), pz = Math.Min(front, back);
                    bool fromAbove = a.min.y - moved[body] >= b.max.y - 0.01f;
                    Vector3 push = Vector3.zero;
                    if (fromAbove || (py <= px && py <= pz)) push.y = fromAbove || down < up ? down : -up;
                    else if (px <= pz) push.x = right < left ? right : -left;
                    else push.z = front < back ? front : -back;
                    body.transform.position += push;
                    a.min += push;
                    a.max += push;
                    Vector3 v = body.velocity;
                    if (push.x * v.x < 0) v.x = 0;
                    if (push.y * v.y < 0) v.y = 0;
                    if (push.z * v.z < 0) v.z = 0;
                    body.velocity = v;
                    if (push.y > 0) grounded.Add(body);
                    var pair = Pair(a, b);
                    if (touching.Add(pair) && !contacts.Contains(pair)) hits.Add((a, b));
                }
            }
            contacts = touching;

            // Friction on the ground: a body comes to rest within about two seconds.
            float damp = (float)Math.Exp(-5f * dt);
            foreach (Rigidbody body in grounded)
            {
                body.velocity *= damp;
                body.angularVelocity *= damp;
                if (body.velocity.magnitude < 0.05f && body.angularVelocity.magnitude < 0.05f)
                {
                    body.velocity = Vector3.zero;
                    body.angularVelocity = Vector3.zero;
                }
            }

            var inside = new HashSet<(Collider, Collider)>();
            var enters = new List<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    // A trigger pair is reported here even if neither object has a Rigidbody,
                    // while Unity sends trigger messages only when one of the two colliders has a
                    // Rigidbody attached.
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || !Overlap(a, b)) continue;
                    var pair = Pair(a, b);
                    if (inside.Add(pair) && !triggers.Contains(pair)) enters.Add(pair);
                }
            }
            triggers = inside;

            // Only enter messages are sent in this stub; Unity also sends Stay messages while
            // colliders keep touching and Exit messages when they part.
            foreach (var (a, b) in hits)
            {
                a.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = b.gameObject });
                b.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = a.gameObject });
            }
            foreach (var (a, b) in enters)
            {
                a.gameObject.SendMessage("OnTriggerEnter", b);
                b.gameObject.SendMessage("OnTriggerEnter", a);
            }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity, ~(1 << 2));
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            foreach (Collider c in Collider.all)
            {
                if (c == null || !Live(c) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                c.UpdateBox();
                // With near starting at 0, a ray whose origin lies inside a box hits that box,
                // unlike Unity, whose raycasts do not detect colliders the ray starts inside.
                float near = 0, far = best;
                for (int k = 0; k < 3; k++)
                {
                    float o = Axis(ray.origin, k), d = Axis(ray.direction, k), lo = Axis(c.min, k), hi = Axis(c.max, k);
                    if (Math.Abs(d) < 1e-8f)
                    {
                        if (o < lo || o > hi) far = -1;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far)
                {
                    best = near;
                    hitInfo = new RaycastHit { collider = c };
                }
            }
            return hitInfo.collider != null;
        }
    }
}
