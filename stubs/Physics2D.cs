// Stand-in for Unity's API (UnityEngine): 2D physics. Bodies move by their velocities each fixed
// step, colliders are circles, and the start of an overlap sends the trigger or collision
// messages; there is no bounce response. See README.md.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        /// <summary>
        /// Simulate never reads gravityScale, so no gravity acts on bodies here, whereas Unity
        /// pulls each body down by gravity times its gravityScale.
        /// </summary>
        public float angularVelocity, gravityScale = 1f, linearDamping;
        internal Vector2 force;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public float rotation
        {
            get => transform.angle;
            set => transform.angle = value;
        }

        /// <summary>A force in the body's own axes, applied over the next step to a mass of 1.</summary>
        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force)
        {
            float r = rotation * Mathf.Deg2Rad;
            force += new Vector2(relativeForce.x * Mathf.Cos(r) - relativeForce.y * Mathf.Sin(r), relativeForce.x * Mathf.Sin(r) + relativeForce.y * Mathf.Cos(r));
        }

        public void MoveRotation(float angle) => rotation = angle;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public struct ContactPoint2D
    {
        public Vector2 normal { get; internal set; }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
        public ContactPoint2D[] contacts { get; }

        internal Collision2D(Collider2D other, Collider2D receiver)
        {
            gameObject = other.gameObject;
            var normal = ((Vector2)receiver.transform.position - (Vector2)other.transform.position).normalized;
            contacts = new[] { new ContactPoint2D { normal = normal } };
        }
    }

    public static class Physics2D
    {
        static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            Colliders().FirstOrDefault(c => (layerMask & 1 << c.gameObject.layer) != 0 && Distance(c.transform, point) < radius + c.radius);

        static List<CircleCollider2D> Colliders() =>
            Engine.Live().Where(go => !Engine.pending.Contains(go)).SelectMany(go => go.components).OfType<CircleCollider2D>().ToList();

        static float Distance(Transform a, Vector2 b) => ((Vector2)a.position - b).magnitude;

        internal static void Simulate(float dt)
        {
            foreach (var body in Engine.Live().SelectMany(go => go.components).OfType<Rigidbody2D>().ToList())
            {
                body.linearVelocity = (body.linearVelocity + body.force * dt) * (1f / (1f + dt * body.linearDamping));
                body.force = Vector2.zero;
                body.position += body.linearVelocity * dt;
                body.rotation += body.angularVelocity * dt;
            }
            var colliders = Colliders();
            var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    if ((a.GetComponent<Rigidbody2D>() ?? b.GetComponent<Rigidbody2D>()) is null) continue;
                    if (Distance(a.transform, b.transform.position) >= a.radius + b.radius) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Engine.Send(a.gameObject, "OnTriggerEnter2D", b);
                        Engine.Send(b.gameObject, "OnTriggerEnter2D", a);
                    }
                    else
                    {
                        Engine.Send(a.gameObject, "OnCollisionEnter2D", new Collision2D(b, a));
                        Engine.Send(b.gameObject, "OnCollisionEnter2D", new Collision2D(a, b));
                    }
                }
            touching = now;
        }
    }
}
