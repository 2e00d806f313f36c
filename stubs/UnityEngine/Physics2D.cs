// Stand-in for the Unity engine's 2D physics, not the engine: boxes without rotation, gravity and forces,
// bodies that stop where they would overlap, and the contact and trigger messages. No bounce, no friction.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1, gravityScale = 1;
        public bool isKinematic;
        internal Vector2 force;

        /// <summary>Adds to the force of the next step; a body under another body hands it on, as a joint would.</summary>
        public void AddForce(Vector2 force)
        {
            // Unity adds the force only to the Rigidbody2D it is called on, even when an ancestor
            // also has one; this stub sends it to the outermost body that Physics2D.Body finds.
            var body = Physics2D.Body(transform);
            body.force = new Vector2(body.force.x + force.x, body.force.y + force.y);
        }
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Collision2D
    {
        public readonly GameObject gameObject;
        internal Collision2D(GameObject other) => gameObject = other;
    }

    static class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static readonly HashSet<(Collider2D, Collider2D)> triggers = new HashSet<(Collider2D, Collider2D)>();

        internal static void Clear() { contacts.Clear(); triggers.Clear(); }

        /// <summary>The outermost body at t or above it: the one that moves t.</summary>
        internal static Rigidbody2D Body(Transform t)
        {
            Rigidbody2D body = null;
            for (; t != null; t = t.parent) body = t.GetComponent<Rigidbody2D>() ?? body;
            return body;
        }

        internal static void Step()
        {
            float dt = Time.deltaTime;
            var live = Host.Live().ToList();
            var boxes = live.OfType<BoxCollider2D>().ToList();
            var owner = boxes.ToDictionary(b => b, b => Body(b.transform));
            var touching = new HashSet<(Collider2D, Collider2D)>();
            foreach (var body in live.OfType<Rigidbody2D>().Where(b => Body(b.transform) == b))
            {
                var force = body.force;
                body.force = default;
                // Gravity is fixed here at 9.81 downward, scaled by gravityScale; Unity takes it
                // from the settable Physics2D.gravity, whose default is the same value.
                if (!body.isKinematic)
                    body.velocity = new Vector2(body.velocity.x + force.x / body.mass * dt,
                        body.velocity.y + (force.y / body.mass - 9.81f * body.gravityScale) * dt);
                var from = body.transform.position;
                body.transform.position = from + body.velocity * dt;
                if (body.isKinematic) continue;
                var hits = (from own in boxes where owner[own] == body && !own.isTrigger
                            from other in boxes where owner[other] != body && !other.isTrigger && Overlap(own, other)
                            select Pair(own, other)).ToList();
                if (hits.Count == 0) continue;
                body.transform.position = from;
                body.velocity = default;
                touching.UnionWith(hits);
            }
            Messages(contacts, touching, "OnCollision", false);

            var overlapping = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    if ((a.isTrigger || b.isTrigger) && (owner[a] != null || owner[b] != null) && owner[a] != owner[b] && Overlap(a, b))
                        overlapping.Add(Pair(a, b));
                }
            Messages(triggers, overlapping, "OnTrigger", true);
        }

        static (Collider2D, Collider2D) Pair(Collider2D a, Collider2D b) => a.id < b.id ? (a, b) : (b, a);

        static void Messages(HashSet<(Collider2D, Collider2D)> before, HashSet<(Collider2D, Collider2D)> now, string kind, bool trigger)
        {
            foreach (var p in now)
                if (!before.Contains(p)) Both(p, kind + "Enter2D", trigger);
                else if (trigger) Both(p, kind + "Stay2D", trigger);
            foreach (var p in before)
                if (!now.Contains(p)) Both(p, kind + "Exit2D", trigger);
            before.Clear();
            before.UnionWith(now);
        }

        static void Both((Collider2D a, Collider2D b) p, string message, bool trigger)
        {
            Host.Send(p.a.gameObject, message, trigger ? p.b : new Collision2D(p.b.gameObject));
            Host.Send(p.b.gameObject, message, trigger ? p.a : new Collision2D(p.a.gameObject));
        }

        static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            Vector3 pa = a.transform.position, pb = b.transform.position, sa = a.transform.lossyScale, sb = b.transform.lossyScale;
            return Math.Abs(pa.x - pb.x) * 2 < Math.Abs(a.size.x * sa.x) + Math.Abs(b.size.x * sb.x)
                && Math.Abs(pa.y - pb.y) * 2 < Math.Abs(a.size.y * sa.y) + Math.Abs(b.size.y * sb.y);
        }
    }
}
