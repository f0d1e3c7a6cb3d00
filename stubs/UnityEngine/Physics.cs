// Stand-in for Unity's physics (colliders, rigidbodies, the character controller, raycasts):
// plain objects that keep what is set on them. Nothing is simulated; raycasts and overlap
// queries hit nothing, but RaycastNonAlloc, which hits the enabled box colliders of active
// objects on the mask's layers (as their world bounds). CharacterController.Move moves its
// transform without collisions.
using System;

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
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        public Vector3 ClosestPoint(Vector3 position)
        {
            return bounds.ClosestPoint(position);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float height = 2f;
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

        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
            return CollisionFlags.None;
        }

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

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
        }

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

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public struct LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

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

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(builtIn, layerName);
        }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = -5;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            int count = 0;
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                float distance;
                if (count < results.Length && box.enabled && (layerMask & (1 << box.gameObject.layer)) != 0
                    && HitDistance(ray, box.bounds, out distance) && distance <= maxDistance)
                {
                    results[count++] = new RaycastHit { point = ray.GetPoint(distance), distance = distance, collider = box };
                }
            }
            return count;
        }

        // Where the ray enters the box (0 when it starts inside), by the slab method.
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
            return false;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return false;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return new Collider[0];
        }

        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results)
        {
            return 0;
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
        }
    }
}
