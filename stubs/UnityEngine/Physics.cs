// Plain stand-in for the Unity engine: sphere colliders, their trigger and collision messages,
// rigidbodies on a ground at y = 0, and raycasts. There is no contact response.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        private static int count;
        internal readonly int id = ++count;

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
    }

    public class Collision
    {
        internal Collision(GameObject gameObject) => this.gameObject = gameObject;

        /// <summary>
        /// Unity's Collision also carries contacts and velocities; this one holds only the other
        /// object.
        /// </summary>
        public GameObject gameObject { get; }
    }

    public enum ForceMode
    {
        Impulse
    }

    public class Rigidbody : Component
    {
        private const float GRAVITY = -9.81f;

        public float mass { get; set; } = 1;
        public float drag { get; set; }
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        internal Vector3 torque;

        public void Sleep() => velocity = Vector3.zero;
        /// <summary>
        /// Does nothing: bodies here never sleep and step every frame, while Unity wakes a sleeping
        /// body.
        /// </summary>
        public void WakeUp() { }

        /// <summary>
        /// The force turns with the body; a kinematic body takes none.
        /// </summary>
        public void AddRelativeForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic) velocity += transform.rotation * force / mass;
        }

        /// <summary>
        /// Kept only: the stand-in does not turn bodies.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) => this.torque += torque;

        /// <summary>
        /// Gravity and drag, then the move; an enabled solid collider stands on the ground.
        /// </summary>
        internal void Step(float deltaTime)
        {
            if (isKinematic) return;
            var v = velocity;
            if (useGravity) v.y += GRAVITY * deltaTime;
            v *= Mathf.Clamp01(1 - drag * deltaTime);
            var p = position + v * deltaTime;
            var collider = gameObject.GetComponent<Collider>();
            if (p.y < 0 && collider && collider.enabled && !collider.isTrigger)
            {
                p.y = 0;
                v.y = 0;
            }
            velocity = v;
            position = p;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new() { value = value };
    }

    public static class Physics
    {
        internal static readonly List<(SphereCollider a, SphereCollider b)> contacts = new();

        private static IEnumerable<SphereCollider> Colliders() =>
            Object.FindObjectsOfType<SphereCollider>().Where(c => c.enabled);

        /// <summary>
        /// The nearest sphere on the mask that the ray enters within maxDistance.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            var nearest = float.MaxValue;
            direction /= direction.magnitude;
            foreach (var sphere in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                var toOrigin = origin - sphere.transform.position;
                var b = Vector3.Dot(direction, toOrigin);
                var c = Vector3.Dot(toOrigin, toOrigin) - sphere.radius * sphere.radius;
                if (c < 0 || b * b - c < 0) continue;
                var distance = -b - System.MathF.Sqrt(b * b - c);
                if (distance < 0 || distance > maxDistance || distance >= nearest) continue;
                nearest = distance;
                hitInfo.point = origin + direction * distance;
            }
            return nearest <= maxDistance;
        }

        /// <summary>
        /// Moves the bodies, then sends Enter for each new overlap and Exit for each ended one (to
        /// the sides still active); a pair with a trigger gets trigger messages, two solid
        /// colliders OnCollisionEnter.
        /// </summary>
        internal static void Step(float deltaTime)
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody>()) body.Step(deltaTime);

            var colliders = Colliders().OrderBy(c => c.id).ToList();
            var overlaps = new List<(SphereCollider a, SphereCollider b)>();
            for (var i = 0; i < colliders.Count; i++)
            for (var j = i + 1; j < colliders.Count; j++)
                if (Vector3.Distance(colliders[i].transform.position, colliders[j].transform.position) <
                    colliders[i].radius + colliders[j].radius)
                    overlaps.Add((colliders[i], colliders[j]));

            var ended = contacts.Except(overlaps).ToList();
            var began = overlaps.Except(contacts).ToList();
            contacts.Clear();
            contacts.AddRange(overlaps);

            // Solid pairs that part get no OnCollisionExit here, unlike in Unity, and no Stay
            // messages are sent for any pair.
            foreach (var (a, b) in ended.Where(p => p.a.isTrigger || p.b.isTrigger))
            {
                if (a.gameObject.activeInHierarchy) SendAll(a.gameObject, "OnTriggerExit", b);
                if (b.gameObject.activeInHierarchy) SendAll(b.gameObject, "OnTriggerExit", a);
            }
            // Unity sends enter messages only when one of the pair has a Rigidbody; here any two
            // enabled overlapping spheres get them.
            foreach (var (a, b) in began)
            {
                var trigger = a.isTrigger || b.isTrigger;
                SendAll(a.gameObject, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? b : new Collision(b.gameObject));
                SendAll(b.gameObject, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? a : new Collision(a.gameObject));
            }
        }

        private static void SendAll(GameObject target, string message, object argument)
        {
            foreach (var behaviour in target.components.OfType<MonoBehaviour>().ToList())
                EngineLoop.Send(behaviour, message, argument);
        }
    }
}
