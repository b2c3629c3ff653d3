// Stand-in for the Unity engine's 2D physics (not Unity's physics rebuilt): point bodies that fall,
// land on edge colliders from above, slide to rest by friction, roll under torque, and enter and
// leave trigger boxes; ray casts against edge colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic }

    public enum ForceMode2D { Impulse }

    public class Rigidbody2D : Component
    {
        public float mass = 1;
        public Vector2 velocity;
        public RigidbodyType2D bodyType;
        internal float torque;
        internal Vector2? ground;
        internal HashSet<Collider2D> inside = new HashSet<Collider2D>();

        /// <summary>An impulse: the velocity changes at once by force / mass.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force / mass;

        /// <summary>
        /// Unity turns torque into spin. Here it only pushes a Dynamic body along the ground it
        /// touched in its previous step, and each step of that body clears it.
        /// </summary>
        public void AddTorque(float torque) => this.torque += torque;

        internal override string State() => $"{bodyType} v={velocity}";
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public class EdgeCollider2D : Collider2D
    {
        Vector2[] corners = new Vector2[0];

        /// <summary>A copy: only an assignment changes the collider.</summary>
        public Vector2[] points
        {
            get => (Vector2[])corners.Clone();
            set => corners = (Vector2[])value.Clone();
        }

        internal IEnumerable<(Vector2, Vector2)> Segments()
        {
            // Only the position moves the points; Unity also applies the transform's rotation and
            // scale.
            Vector2 origin = transform.position;
            for (int i = 0; i + 1 < corners.Length; i++) yield return (origin + corners[i], origin + corners[i + 1]);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        const float friction = 0.6f;
        internal static HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            (int, int) pair = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignored.Add(pair);
            else ignored.Remove(pair);
        }

        /// <summary>
        /// Only edge colliders are tested; Unity's Raycast tests every 2D collider shape.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            RaycastHit2D hit = new RaycastHit2D();
            Vector2 end = origin + direction.normalized * distance;
            float nearest = 2;
            foreach (EdgeCollider2D edge in PlayerLoop.Live<EdgeCollider2D>())
            {
                foreach ((Vector2 a, Vector2 b) in edge.Segments())
                {
                    if (Cross(origin, end, a, b, false, out float t, out _) && t < nearest)
                    {
                        nearest = t;
                        hit.collider = edge;
                        hit.point = origin + (end - origin) * t;
                    }
                }
            }
            return hit;
        }

        /// <summary>Where the move p→q crosses the segment a→b, whose face is on its left; one-sided crosses only into the face.</summary>
        static bool Cross(Vector2 p, Vector2 q, Vector2 a, Vector2 b, bool oneSided, out float t, out Vector2 normal)
        {
            Vector2 d = q - p, e = b - a, ap = a - p;
            normal = new Vector2(-e.y, e.x).normalized;
            float den = d.x * e.y - d.y * e.x;
            t = (ap.x * e.y - ap.y * e.x) / den;
            float s = (ap.x * d.y - ap.y * d.x) / den;
            return den != 0 && !(oneSided && Vector2.Dot(d, normal) >= 0) && t >= 0 && t <= 1 && s >= 0 && s <= 1;
        }

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            List<EdgeCollider2D> edges = PlayerLoop.Live<EdgeCollider2D>();
            List<BoxCollider2D> triggers = PlayerLoop.Live<BoxCollider2D>().FindAll(box => box.isTrigger);
            foreach (Rigidbody2D body in PlayerLoop.Live<Rigidbody2D>())
            {
                // A Kinematic body is not moved here, even with a velocity; in Unity a Kinematic
                // body still moves by its velocity.
                if (body.bodyType == RigidbodyType2D.Dynamic) Move(body, edges, dt);
                Triggers(body, triggers);
            }
        }

        static void Move(Rigidbody2D body, List<EdgeCollider2D> edges, float dt)
        {
            Vector2 v = body.velocity + gravity * dt;
            if (body.ground is Vector2 up)
            {
                v += new Vector2(up.y, -up.x) * (-body.torque / body.mass * dt);
            }
            body.torque = 0;
            body.ground = null;
            Vector2 p = body.transform.position;
            float left = dt;
            for (int i = 0; i < 4 && left > 0; i++)
            {
                Vector2 q = p + v * left, normal = Vector2.zero;
                float first = 1;
                bool landed = false;
                foreach (EdgeCollider2D edge in edges)
                {
                    int layer = edge.gameObject.layer, own = body.gameObject.layer;
                    if (ignored.Contains((Math.Min(layer, own), Math.Max(layer, own)))) continue;
                    foreach ((Vector2 a, Vector2 b) in edge.Segments())
                    {
                        if (Cross(p, q, a, b, true, out float t, out Vector2 n) && t < first)
                        {
                            first = t;
                            normal = n;
                            landed = true;
                        }
                    }
                }
                p += (q - p) * first;
                if (!landed) break;
                p += normal * 0.001f;
                v -= normal * Vector2.Dot(v, normal);
                float speed = v.magnitude, slowing = friction * -gravity.y * normal.y * dt;
                v = speed > slowing ? v * ((speed - slowing) / speed) : Vector2.zero;
                body.ground = normal;
                left *= 1 - first;
            }
            body.velocity = v;
            body.transform.position = new Vector3(p.x, p.y, body.transform.position.z);
        }

        static void Triggers(Rigidbody2D body, List<BoxCollider2D> triggers)
        {
            Vector2 p = body.transform.position;
            HashSet<Collider2D> now = new HashSet<Collider2D>();
            foreach (BoxCollider2D box in triggers)
            {
                Vector2 d = p - (Vector2)box.transform.position;
                if (Mathf.Abs(d.x) <= box.size.x / 2 && Mathf.Abs(d.y) <= box.size.y / 2) now.Add(box);
            }
            HashSet<Collider2D> before = body.inside;
            body.inside = now;
            foreach (Collider2D c in now)
            {
                // Only the body's object is told; Unity also sends the message to the trigger's
                // object.
                if (!before.Contains(c)) PlayerLoop.Tell(body.gameObject, "OnTriggerEnter2D", c);
            }
            foreach (Collider2D c in before)
            {
                if (!now.Contains(c)) PlayerLoop.Tell(body.gameObject, "OnTriggerExit2D", c);
            }
        }
    }
}
