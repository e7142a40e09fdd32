// Stand-in for Unity's 2D physics: colliders and rigidbodies hold their state, and Physics2D.Raycast answers from the
// colliders that exist, computed from their transforms and shapes. Nothing is simulated: bodies do not move and no
// OnTrigger/OnCollision message is sent.
using System;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        // Distance along the ray (direction normalized or zero) to where it enters the shape; 0 when the origin is inside;
        // negative on a miss.
        internal virtual float Cast(Vector2 origin, Vector2 direction, float distance) => -1f;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override float Cast(Vector2 origin, Vector2 direction, float distance)
        {
            Vector2 center = transform.TransformPoint(offset);
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            Vector2 to = center - origin;
            if (to.sqrMagnitude <= r * r) return 0f;
            if (direction == Vector2.zero) return -1f;
            float along = to.x * direction.x + to.y * direction.y;
            float miss = to.sqrMagnitude - along * along;
            if (along < 0f || miss > r * r) return -1f;
            float d = along - (float)Math.Sqrt(r * r - miss);
            return d <= distance ? d : -1f;
        }
    }

    public class Rigidbody2D : Component
    {
        const float mass = 1f;

        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public bool simulated { get; set; } = true;
        public RigidbodyType2D bodyType { get; set; }

        // An impulse changes the velocity at once; a force is applied over one physics step.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        // The nearest enabled collider, on a layer in layerMask, that the ray meets within distance. A zero direction
        // finds a collider at the origin.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            var hit = new RaycastHit2D();
            foreach (Object o in Host.LiveObjects(typeof(Collider2D)))
            {
                var c = (Collider2D)o;
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float d = c.Cast(origin, dir, distance);
                if (d >= 0f && (hit.collider == null || d < hit.distance))
                    hit = new RaycastHit2D { collider = c, distance = d, point = origin + dir * d };
            }
            return hit;
        }
    }
}
