// Stand-in for the Unity engine: plain physics. Bodies fall and move by their velocity; colliders
// are axis-aligned boxes that push each other apart and send OnCollisionEnter when they meet.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Impulse
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;

        /// <summary>
        /// The mode is ignored, a kinematic body still gains velocity, and spin is the torque
        /// divided by mass alone, unlike Unity, which leaves kinematic bodies unmoved by forces and
        /// uses the inertia tensor.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            velocity += force / mass;
            angularVelocity += Vector3.Cross(position - transform.position, force) / mass;
        }
    }

    public class Collider : Component
    {
        internal virtual Vector3 halfSize { get { return transform.lossyScale / 2f; } }
    }

    public class BoxCollider : Collider
    {
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;

        /// <summary>
        /// This stub tests a sphere as a cube scaled by x alone, unlike Unity, which tests a true
        /// sphere and scales the radius by the largest axis.
        /// </summary>
        internal override Vector3 halfSize { get { return Vector3.one * radius * transform.lossyScale.x; } }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public static class Physics
    {
        static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        public static bool CheckBox(Vector3 center, Vector3 halfExtents)
        {
            return Colliders().Any(c => Overlap(center, halfExtents, c.transform.position, c.halfSize, out _, out _));
        }

        static List<Collider> Colliders()
        {
            return Object.FindObjectsOfType<Collider>().ToList();
        }

        static bool Moves(Rigidbody body) { return body != null && !body.isKinematic; }

        // How far the box b goes into the box a, and along which axis (pointing from a to b).
        static bool Overlap(Vector3 a, Vector3 aHalf, Vector3 b, Vector3 bHalf, out Vector3 normal, out float depth)
        {
            Vector3 d = b - a;
            float[] gaps = { aHalf.x + bHalf.x - Mathf.Abs(d.x), aHalf.y + bHalf.y - Mathf.Abs(d.y), aHalf.z + bHalf.z - Mathf.Abs(d.z) };
            depth = gaps.Min();
            int axis = System.Array.IndexOf(gaps, depth);
            float side = (axis == 0 ? d.x : axis == 1 ? d.y : d.z) < 0f ? -1f : 1f;
            normal = new Vector3(axis == 0 ? side : 0f, axis == 1 ? side : 0f, axis == 2 ? side : 0f);
            return depth > 0f;
        }

        /// <summary>
        /// angularVelocity is never applied here, so bodies never turn, unlike Unity, which rotates
        /// them by it.
        /// </summary>
        internal static void Step(float seconds)
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>().Where(Moves))
            {
                body.velocity += gravity * seconds;
                body.transform.position += body.velocity * seconds;
            }

            List<Collider> colliders = Colliders();
            Rigidbody[] bodies = colliders.Select(c => c.GetComponent<Rigidbody>()).ToArray();
            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            for (int pass = 0; pass < 4; ++pass)
            {
                for (int i = 0; i < colliders.Count; ++i)
                {
                    for (int j = i + 1; j < colliders.Count; ++j)
                    {
                        Collider a = colliders[i], b = colliders[j];
                        Rigidbody ra = bodies[i], rb = bodies[j];
                        bool ma = Moves(ra), mb = Moves(rb);
                        Vector3 n;
                        float depth;
                        if ((!ma && !mb) || !Overlap(a.transform.position, a.halfSize, b.transform.position, b.halfSize, out n, out depth))
                        {
                            continue;
                        }
                        touching.Add((a, b));
                        float share = ma && mb ? depth / 2f : depth;
                        if (ma) a.transform.position -= n * share;
                        if (mb) b.transform.position += n * share;
                        // The speeds that drive them together are lost, or exchanged by two moving bodies.
                        float va = ma ? Vector3.Dot(ra.velocity, n) : 0f, vb = mb ? Vector3.Dot(rb.velocity, n) : 0f;
                        if (va > vb)
                        {
                            if (ma) ra.velocity += n * (vb - va);
                            if (mb) rb.velocity += n * (va - vb);
                        }
                    }
                }
            }

            foreach ((Collider a, Collider b) in touching.Except(contacts).ToList())
            {
                Collide(a, b);
                Collide(b, a);
            }
            contacts = touching;
        }

        static void Collide(Collider self, Collider other)
        {
            foreach (MonoBehaviour script in self.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (!script.destroyed && script.gameObject.activeSelf) script.Send("OnCollisionEnter", new Collision { gameObject = other.gameObject });
            }
        }
    }
}
