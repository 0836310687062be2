// Stand-in for the Unity engine: plain 2D physics on axis-aligned boxes, rotation ignored.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public float angularVelocity;
        public float gravityScale = 1;
        [NonSerialized] internal HashSet<Collider2D> touching = new HashSet<Collider2D>(), triggers = new HashSet<Collider2D>();

        /// <summary>The transform's z angle.</summary>
        public float rotation => transform.eulerAngles.z;
        public void MoveRotation(float angle) => transform.rotation = Quaternion.Euler(0, 0, angle);

        /// <summary>Mass 1: a force adds force × the fixed step to the velocity, an impulse adds itself.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            linearVelocity += mode == ForceMode2D.Impulse ? force : force * Time.fixedDeltaTime;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
        protected virtual Vector2 Extents(Vector3 scale) => Vector2.zero;
        public Bounds bounds => new Bounds { center = transform.position, extents = Extents(transform.lossyScale) };

        internal bool Overlaps(Collider2D other)
        {
            Bounds a = bounds, b = other.bounds;
            return Math.Abs(a.center.x - b.center.x) < a.extents.x + b.extents.x
                && Math.Abs(a.center.y - b.center.y) < a.extents.y + b.extents.y;
        }

        /// <summary>Counts the colliders overlapping this one on the filter's layers, triggers only when useTriggers.</summary>
        public int Overlap(ContactFilter2D filter, Collider2D[] results)
        {
            int count = 0;
            foreach (var other in Physics2D.Colliders(filter.layerMask))
                if (other != this && (filter.useTriggers || !other.isTrigger) && Overlaps(other))
                {
                    if (count < results.Length) results[count] = other;
                    count++;
                }
            return count;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        protected override Vector2 Extents(Vector3 scale) => new Vector2(size.x * Math.Abs(scale.x), size.y * Math.Abs(scale.y)) / 2;
    }

    /// <summary>Taken as a box of side 2 × radius × |scale.x|.</summary>
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        protected override Vector2 Extents(Vector3 scale) => new Vector2(radius, radius) * Math.Abs(scale.x);
    }

    public class ContactFilter2D
    {
        public LayerMask layerMask = -1;
        public bool useTriggers;
        public void SetLayerMask(LayerMask mask) => layerMask = mask;
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        internal static IEnumerable<Collider2D> Colliders(int layerMask) =>
            GameObject.scene.ToList().Where(g => (layerMask & (1 << g.layer)) != 0).SelectMany(g => g.components.OfType<Collider2D>());

        /// <summary>The nearest collider on the layers that the segment from origin along direction meets.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D();
            float nearest = float.MaxValue;
            foreach (var collider in Colliders(layerMask))
            {
                var box = collider.bounds;
                float enter = 0, exit = distance;
                if (Slab(origin.x, direction.x, box.center.x, box.extents.x, ref enter, ref exit)
                    && Slab(origin.y, direction.y, box.center.y, box.extents.y, ref enter, ref exit)
                    && enter <= exit && enter < nearest)
                {
                    nearest = enter;
                    hit.collider = collider;
                }
            }
            return hit;
        }

        static bool Slab(float origin, float direction, float center, float extent, ref float enter, ref float exit)
        {
            if (direction == 0) return Math.Abs(origin - center) <= extent;
            float t1 = (center - extent - origin) / direction, t2 = (center + extent - origin) / direction;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return true;
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask) =>
            Colliders(layerMask).FirstOrDefault(c => Math.Abs(point.x - c.bounds.center.x) <= c.bounds.extents.x
                                                     && Math.Abs(point.y - c.bounds.center.y) <= c.bounds.extents.y);

        /// <summary>One fixed step: gravity, motion and spin for every body, then the push out of solid
        /// colliders that have no body, with the collision and trigger messages.</summary>
        internal static void Simulate(float dt)
        {
            var colliders = Colliders(-1).ToList();
            foreach (var body in GameObject.scene.ToList().Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b != null))
            {
                body.linearVelocity += gravity * body.gravityScale * dt;
                body.transform.position += (Vector3)(body.linearVelocity * dt);
                body.transform.Rotate(0, 0, body.angularVelocity * dt);
                var own = body.GetComponent<Collider2D>();
                if (own == null) continue;
                var touching = new HashSet<Collider2D>();
                var triggers = new HashSet<Collider2D>();
                foreach (var other in colliders)
                {
                    if (other.gameObject == body.gameObject || !own.Overlaps(other)) continue;
                    if (other.isTrigger) { triggers.Add(other); continue; }
                    if (other.GetComponent<Rigidbody2D>() != null) continue;
                    Bounds a = own.bounds, b = other.bounds;
                    float dx = a.center.x - b.center.x, dy = a.center.y - b.center.y;
                    float depthX = a.extents.x + b.extents.x - Math.Abs(dx), depthY = a.extents.y + b.extents.y - Math.Abs(dy);
                    var normal = depthX < depthY ? new Vector2(Mathf.Sign(dx), 0) : new Vector2(0, Mathf.Sign(dy));
                    body.transform.position += (Vector3)(normal * Math.Min(depthX, depthY));
                    if (normal.x * body.linearVelocity.x < 0) body.linearVelocity.x = 0;
                    if (normal.y * body.linearVelocity.y < 0) body.linearVelocity.y = 0;
                    touching.Add(other);
                    if (!body.touching.Contains(other))
                        body.gameObject.Send("OnCollisionEnter2D", new Collision2D { collider = other, contacts = new[] { new ContactPoint2D { normal = normal } } });
                }
                foreach (var other in triggers.Except(body.triggers))
                {
                    body.gameObject.Send("OnTriggerEnter2D", other);
                    other.gameObject.Send("OnTriggerEnter2D", own);
                }
                foreach (var other in body.triggers.Except(triggers))
                {
                    body.gameObject.Send("OnTriggerExit2D", other);
                    other.gameObject.Send("OnTriggerExit2D", own);
                }
                foreach (var other in body.touching.Except(touching))
                    body.gameObject.Send("OnCollisionExit2D", new Collision2D { collider = other, contacts = new ContactPoint2D[0] });
                body.touching = touching;
                body.triggers = triggers;
            }
        }
    }
}
