// Stand-in for Unity's physics (colliders, rigidbodies, the character controller, casts and
// triggers): nothing is simulated (no forces, solver or joints), but colliders meet. A collider's
// shape is its world bounds (an axis-aligned box); the enabled colliders of active objects are
// the ones that count. After each FixedUpdate step the trigger messages (OnTriggerEnter, Stay,
// Exit) go to the scripts of both colliders of each pair whose bounds meet, as Unity sends them:
// one of the two is a trigger and one has a Rigidbody or is a CharacterController; a collider
// disabled, deactivated or destroyed inside a trigger gets no exit. Raycast, RaycastNonAlloc,
// Linecast, CheckSphere, OverlapSphere and OverlapBoxNonAlloc answer over the colliders on the
// mask's layers (triggers unless asked to ignore them); a ray starting inside a collider does not
// hit it. CharacterController.Move moves its transform without collisions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        VelocityChange = 2
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1
    }

    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Below = 4
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public virtual Bounds bounds
        {
            // A collider type with no bounds override here, such as MeshCollider, is a zero-size
            // box at the transform's position, so queries and trigger checks meet it only at that
            // point; in Unity, bounds cover the collider's real shape.
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        public Vector3 ClosestPoint(Vector3 position)
        {
            return bounds.ClosestPoint(position);
        }

        // The world box around a local box of the transform (turned and scaled).
        internal Bounds WorldBounds(Vector3 center, Vector3 size)
        {
            Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                b.Encapsulate(new Bounds(transform.TransformPoint(center + Vector3.Scale(corner, size)), Vector3.zero));
            }
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get { return WorldBounds(center, size); }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
            }
        }
    }

    // Along the local Y axis.
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        public override Bounds bounds
        {
            get { return WorldBounds(center, new Vector3(2f * radius, Mathf.Max(height, 2f * radius), 2f * radius)); }
        }
    }

    public class MeshCollider : Collider
    {
        public bool convex;
        public Mesh sharedMesh;
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public float skinWidth = 0.08f;
        public Vector3 velocity { get; private set; }

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(new Vector3(radius * 2f, height, radius * 2f), transform.lossyScale)); }
        }

        /// <summary>
        /// Never stops at a collider and always returns None, unlike Unity, whose Move slides along
        /// colliders and reports Below when the controller ends on the ground.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
            return CollisionFlags.None;
        }

        /// <summary>
        /// Moves by the whole speed, y included, adds no gravity and always returns false; Unity's
        /// SimpleMove ignores the y speed, applies gravity and returns whether the controller is
        /// grounded.
        /// </summary>
        public bool SimpleMove(Vector3 speed)
        {
            Move(speed * Time.deltaTime);
            return false;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;

        /// <summary>
        /// Empty in this stub, and nothing here turns velocity into movement, while Unity applies
        /// the force to the body in the next physics step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
        }

        /// <summary>
        /// Also empty, unlike Unity, which pushes a body inside explosionRadius away from
        /// explosionPosition.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f)
        {
        }
    }

    public class Collider2D : Behaviour
    {
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale)); }
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        Vector3 dir;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            dir = direction.normalized;
        }

        public Vector3 direction
        {
            get { return dir; }
            set { dir = value.normalized; }
        }

        public Vector3 GetPoint(float distance)
        {
            return origin + dir * distance;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;

        /// <summary>
        /// Always the hit collider's own transform here, while Unity gives the transform of the
        /// collider's attached Rigidbody when it has one.
        /// </summary>
        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public struct LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        [SerializeField]
        int mask;

        public int value
        {
            get { return mask; }
            set { mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask m;
            m.mask = intVal;
            return m;
        }

        /// <summary>
        /// Only the built-in names in builtIn are known, so a layer named in the project's settings
        /// gives -1 here, where Unity gives its index.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(builtIn, layerName);
        }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = -5;
        const int AllLayers = -1;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        public static bool queriesHitTriggers = true;

        // The colliders of the scene (EngineLoop registers them) and the trigger pairs in touch.
        internal static readonly List<Collider> s_Colliders = new List<Collider>();
        static List<KeyValuePair<Collider, Collider>> s_Touching = new List<KeyValuePair<Collider, Collider>>();

        static bool Counts(Collider c)
        {
            return !c.m_Destroyed && c.enabled && c.gameObject.activeInHierarchy;
        }

        // The colliders a query sees: on the mask's layers, triggers unless asked to ignore them.
        static List<Collider> Candidates(int layerMask, QueryTriggerInteraction query)
        {
            bool triggers = query == QueryTriggerInteraction.UseGlobal ? queriesHitTriggers : query != QueryTriggerInteraction.Ignore;
            return s_Colliders.FindAll(c => Counts(c) && (layerMask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger));
        }

        static List<RaycastHit> Hits(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Candidates(layerMask, query))
            {
                float distance;
                Bounds b = c.bounds;
                if (!b.Contains(ray.origin) && HitDistance(ray, b, out distance) && distance <= maxDistance)
                {
                    hits.Add(new RaycastHit { point = ray.GetPoint(distance), distance = distance, collider = c });
                }
            }
            return hits;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        // The nearest hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (RaycastHit hit in Hits(ray, maxDistance, layerMask, queryTriggerInteraction))
            {
                if (!found || hit.distance < hitInfo.distance)
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = Hits(ray, maxDistance, layerMask, queryTriggerInteraction);
            int count = Mathf.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, count);
            return count;
        }

        // Where the ray enters the box, by the slab method.
        static bool HitDistance(Ray ray, Bounds bounds, out float distance)
        {
            float near = 0f;
            float far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float origin = ray.origin[axis];
                float dir = ray.direction[axis];
                float min = bounds.min[axis];
                float max = bounds.max[axis];
                if (Mathf.Abs(dir) < 1e-6f)
                {
                    if (origin < min || origin > max)
                    {
                        distance = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (min - origin) / dir;
                float t2 = (max - origin) / dir;
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit;
            return Linecast(start, end, out hit, layerMask, queryTriggerInteraction);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(new Ray(start, end - start), out hitInfo, Vector3.Distance(start, end), layerMask, queryTriggerInteraction);
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return OverlapSphere(position, radius, layerMask, queryTriggerInteraction).Length > 0;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Candidates(layerMask, queryTriggerInteraction).FindAll(c => (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }

        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results)
        {
            Bounds box = new Bounds(center, halfExtents * 2f);
            List<Collider> found = Candidates(AllLayers, QueryTriggerInteraction.UseGlobal).FindAll(c => c.bounds.Intersects(box));
            int count = Mathf.Min(found.Count, results.Length);
            found.CopyTo(0, results, 0, count);
            return count;
        }

        /// <summary>
        /// Empty in this stub, so Step still sends trigger messages for the two colliders; Unity
        /// makes the physics engine ignore collisions between them.
        /// </summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
        }

        // A Rigidbody on the collider's object or above it, or a CharacterController, moves it.
        static bool Moves(Collider c)
        {
            return c is CharacterController || c.GetComponentInParent<Rigidbody>() != null;
        }

        // One physics step's trigger messages (EngineLoop runs it after each FixedUpdate).
        internal static void Step()
        {
            List<Collider> live = s_Colliders.FindAll(Counts);
            Bounds[] bounds = live.ConvertAll(c => c.bounds).ToArray();
            bool[] moves = live.ConvertAll(Moves).ToArray();
            bool[] triggers = live.ConvertAll(c => c.isTrigger && !(c is CharacterController)).ToArray();
            List<KeyValuePair<Collider, Collider>> touching = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    if ((triggers[i] || triggers[j]) && (moves[i] || moves[j]) && bounds[i].Intersects(bounds[j]))
                    {
                        touching.Add(new KeyValuePair<Collider, Collider>(live[i], live[j]));
                    }
                }
            }
            List<KeyValuePair<Collider, Collider>> before = s_Touching;
            s_Touching = touching;
            foreach (KeyValuePair<Collider, Collider> pair in before)
            {
                if (!touching.Contains(pair) && Counts(pair.Key) && Counts(pair.Value))
                {
                    Send(pair, "OnTriggerExit");
                }
            }
            foreach (KeyValuePair<Collider, Collider> pair in touching)
            {
                Send(pair, before.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            }
        }

        static void Send(KeyValuePair<Collider, Collider> pair, string message)
        {
            Send(pair.Key, pair.Value, message);
            Send(pair.Value, pair.Key, message);
        }

        // To the scripts of the collider's object and of its Rigidbody's, enabled or not.
        static void Send(Collider self, Collider other, string message)
        {
            Rigidbody body = self.GetComponentInParent<Rigidbody>();
            foreach (GameObject go in body != null && body.gameObject != self.gameObject ? new[] { self.gameObject, body.gameObject } : new[] { self.gameObject })
            {
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    if (Counts(self) && Counts(other) && !mb.m_Destroyed)
                    {
                        mb.Call(message, other);
                    }
                }
            }
        }
    }
}
