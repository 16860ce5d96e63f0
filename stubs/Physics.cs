// Stand-in for the game engine (UnityEngine): plain physics. Bodies move by their velocity each fixed
// step; colliders are spheres or circles of a radius for the queries. Contacts are not simulated: the
// host sends trigger and collision messages. Not the engine; a plain replacement.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode { Discrete, Continuous }

    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public Vector3 linearVelocity { get; set; }
        public float angularDamping { get; set; } = 0.05f;
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }

        /// <summary>
        /// Changes the velocity even when isKinematic is set, whereas Unity ignores forces on a
        /// kinematic body.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: linearVelocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: linearVelocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: linearVelocity += force / mass; break;
                case ForceMode.VelocityChange: linearVelocity += force; break;
            }
        }

        /// <summary>
        /// Sets the rotation at once, whereas Unity's MoveRotation applies it during the next
        /// physics step.
        /// </summary>
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public float breakForce { get; set; } = Mathf.Infinity;
        public float breakTorque { get; set; } = Mathf.Infinity;
        public bool enableCollision { get; set; }
    }

    /// <summary>
    /// Holds nothing together in this stub: Step moves each body by its own velocity and reads no
    /// joint, whereas a Unity FixedJoint keeps the connected bodies locked.
    /// </summary>
    public class FixedJoint : Joint { }

    /// <summary>A 3D collider; the raycast treats it as a sphere of radius around its position.</summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool providesContacts { get; set; }
        public float radius { get; set; } = 0.5f;
        public Rigidbody attachedRigidbody
        {
            get { for (Transform t = transform; t != null; t = t.parent) if (t.GetComponent<Rigidbody>() is Rigidbody rb) return rb; return null; }
        }
    }

    /// <summary>A 2D collider; the overlap queries treat it as a circle of radius around its position.</summary>
    public class Collider2D : Behaviour
    {
        public float radius { get; set; } = 0.5f;
    }

    public class CircleCollider2D : Collider2D { }
    /// <summary>
    /// The overlap queries treat this as a circle of radius here, whereas Unity tests the polygon's
    /// own outline.
    /// </summary>
    public class PolygonCollider2D : Collider2D { }

    /// <summary>What the host hands to OnCollisionEnter: the other object.</summary>
    public class Collision
    {
        public Collision(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        /// <summary>The nearest enabled collider on the ray within maxDistance and the layer mask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1)
        {
            hitInfo = default;
            float best = maxDistance;
            bool found = false;
            foreach (var col in Engine.objects.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0)
                         .SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled).ToArray())
            {
                Vector3 toCentre = col.transform.position - ray.origin;
                float along = Vector3.Dot(toCentre, ray.direction);
                float missSq = Vector3.Dot(toCentre, toCentre) - along * along;
                float r = col.radius;
                if (missSq > r * r) continue;
                float half = MathF.Sqrt(r * r - missSq);
                // A ray that starts inside the sphere hits its far side here, whereas Unity does
                // not report a collider that the ray starts inside.
                float t = along - half >= 0 ? along - half : along + half;
                if (t < 0 || t > best) continue;
                best = t;
                found = true;
                hitInfo = new RaycastHit { point = ray.origin + ray.direction * t, collider = col };
            }
            return found;
        }

        /// <summary>
        /// A layer mask of -1 takes in every layer here, whereas Unity's default leaves out the
        /// Ignore Raycast layer.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, Mathf.Infinity, -1);

        /// <summary>The fixed step: gravity and velocity move every body that is not kinematic.</summary>
        internal static void Step(float dt)
        {
            foreach (var rb in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody>()).ToArray())
            {
                if (rb.isKinematic) continue;
                if (rb.useGravity) rb.linearVelocity += gravity * dt;
                rb.transform.position += rb.linearVelocity * dt;
            }
        }
    }

    public static class Physics2D
    {
        private static Collider2D[] Overlapping(Vector2 point, float radius, int layerMask) =>
            Engine.objects.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0)
                .SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled)
                .Where(c => Vector2.Distance(c.transform.position, point) <= c.radius + radius)
                .OrderBy(c => Vector2.Distance(c.transform.position, point)).ToArray();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1) => Overlapping(point, radius, layerMask);
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = -1) => Overlapping(point, 0f, layerMask).FirstOrDefault();
    }
}
