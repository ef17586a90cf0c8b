// Engine stand-in (UnityEngine): not Unity; 2D colliders as axis-aligned boxes, point tests, falling bodies, enter messages.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal virtual Vector2 Size => Vector2.zero;

        /// <summary>
        /// Rotation is ignored here, unlike Unity, whose box collider turns with its transform's
        /// rotation.
        /// </summary>
        internal void Box(out Vector2 min, out Vector2 max)
        {
            Vector3 s = transform.lossyScale, p = transform.position;
            float w = System.Math.Abs(Size.x * s.x) / 2, h = System.Math.Abs(Size.y * s.y) / 2;
            float x = p.x + offset.x * s.x, y = p.y + offset.y * s.y;
            min = new Vector2(x - w, y - h);
            max = new Vector2(x + w, y + h);
        }

        internal bool Holds(Vector2 p)
        {
            Box(out Vector2 a, out Vector2 b);
            return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y;
        }

        internal bool Overlaps(Collider2D o)
        {
            Box(out Vector2 a, out Vector2 b);
            o.Box(out Vector2 c, out Vector2 d);
            return a.x <= d.x && c.x <= b.x && a.y <= d.y && c.y <= b.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 Size => size;
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public Vector2 velocity;
        public float gravityScale = 1;
    }

    public class Collision2D
    {
        public Collider2D collider;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// The direction is ignored and only the point itself is tested, unlike Unity, which casts
        /// a ray along the direction.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 point, Vector2 direction) => new RaycastHit2D { collider = OverlapPoint(point) };

        public static Collider2D OverlapPoint(Vector2 point)
        {
            Collider2D found = null;
            foreach (Collider2D c in Live())
                if (c.Holds(point))
                    found = c;
            return found;
        }

        // Enabled colliders of active objects, oldest first.
        static List<Collider2D> Live()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
                if (c.enabled)
                    list.Add(c);
            return list;
        }

        /// <summary>
        /// Bodies are moved but never pushed apart on contact, and enter messages go to any
        /// overlapping pair even with no Rigidbody2D, unlike Unity, which resolves collisions and
        /// needs a body on one side.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody2D b in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (b.bodyType == RigidbodyType2D.Static)
                    continue;
                if (b.bodyType == RigidbodyType2D.Dynamic)
                    b.velocity.y += -9.81f * b.gravityScale * dt;
                Vector3 p = b.transform.position;
                b.transform.position = new Vector3(p.x + b.velocity.x * dt, p.y + b.velocity.y * dt, p.z);
            }
            List<Collider2D> live = Live();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                    if (live[i].Overlaps(live[j]))
                    {
                        now.Add((live[i], live[j]));
                        if (!touching.Contains((live[i], live[j])))
                            entered.Add((live[i], live[j]));
                    }
            touching = now;
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, "OnTriggerEnter2D", b);
                    Send(b, "OnTriggerEnter2D", a);
                }
                else
                {
                    Send(a, "OnCollisionEnter2D", new Collision2D { collider = b });
                    Send(b, "OnCollisionEnter2D", new Collision2D { collider = a });
                }
            }
        }

        static void Send(Collider2D c, string message, object arg)
        {
            if (c)
                GameObject.SendMessageTo(c.gameObject, message, arg);
        }
    }
}
