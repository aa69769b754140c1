// Stand-in for Unity's 2D physics: bodies with drag, box colliders, blocking collisions and triggers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public bool simulated = true;
        public float drag;
        public Vector2 velocity;

        public void AddForce(Vector2 force)
        {
            // Mass is not used, and velocity changes at once by force times the step; this matches
            // Unity only for the default mass of 1, and Unity applies the force during its next
            // physics step.
            velocity = velocity + force * Engine.stepSeconds;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D collider)
        {
            this.collider = collider;
        }

        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(BoxCollider2D body, BoxCollider2D trigger)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            ignored.Add((collider1, collider2));
            ignored.Add((collider2, collider1));
        }

        internal static void Reset()
        {
            ignored.Clear();
            touching.Clear();
        }

        /// <summary>
        /// No gravity acts here, unlike Unity, where gravityScale is 1 by default; a move into a
        /// solid collider puts the body back where it was with zero velocity, instead of resolving
        /// contacts.
        /// </summary>
        internal static void Step(float seconds)
        {
            var colliders = Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider2D>()).ToList();
            var bodies = Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody2D>()).Where(b => b.simulated).ToList();
            foreach (var body in bodies)
            {
                body.velocity = body.velocity * (1f / (1f + seconds * body.drag));
                var from = body.transform.position;
                var to = from + (Vector3)(body.velocity * seconds);
                body.transform.position = to;
                var own = body.GetComponent<BoxCollider2D>();
                if (own == null)
                    continue;
                foreach (var other in colliders)
                {
                    if (other.gameObject == body.gameObject || other.isTrigger || !Overlaps(own, to, other) || Overlaps(own, from, other) || ignored.Contains((own, other)))
                        continue;
                    Engine.SendAll(body.gameObject, "OnCollisionEnter2D", new Collision2D(other));
                    Engine.SendAll(other.gameObject, "OnCollisionEnter2D", new Collision2D(own));
                    if (!ignored.Contains((own, other)))
                    {
                        body.transform.position = from;
                        body.velocity = new Vector2(0f, 0f);
                        break;
                    }
                }
            }

            var now = new HashSet<(BoxCollider2D body, BoxCollider2D trigger)>();
            foreach (var own in bodies.Where(b => b.simulated && b.gameObject.activeInHierarchy).Select(b => b.GetComponent<BoxCollider2D>()).Where(c => c != null))
            {
                foreach (var trigger in colliders.Where(c => c.isTrigger && c.gameObject != own.gameObject && Overlaps(own, own.transform.position, c)))
                    now.Add((own, trigger));
            }
            var left = touching.Except(now).ToList();
            var entered = now.Except(touching).ToList();
            touching = now;
            foreach (var (body, trigger) in left)
            {
                Engine.SendAll(body.gameObject, "OnTriggerExit2D", trigger);
                Engine.SendAll(trigger.gameObject, "OnTriggerExit2D", body);
            }
            foreach (var (body, trigger) in entered)
            {
                Engine.SendAll(body.gameObject, "OnTriggerEnter2D", trigger);
                Engine.SendAll(trigger.gameObject, "OnTriggerEnter2D", body);
            }
        }

        // Boxes of size times the object's localScale, centred on its position.
        static bool Overlaps(BoxCollider2D a, Vector3 at, BoxCollider2D b)
        {
            var other = b.transform.position;
            var sa = a.transform.localScale;
            var sb = b.transform.localScale;
            return Math.Abs(at.x - other.x) * 2f < a.size.x * sa.x + b.size.x * sb.x
                && Math.Abs(at.y - other.y) * 2f < a.size.y * sa.y + b.size.y * sb.y;
        }
    }
}
