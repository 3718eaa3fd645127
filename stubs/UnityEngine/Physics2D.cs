// Stand-in for Unity's engine (UnityEngine): 2D colliders keep their shapes and overlap queries test
// them; nothing is simulated. The host sends the contacts Unity's physics would report as messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 center { get; set; }

        internal Vector2 WorldCenter
        {
            get { Vector3 s = transform.lossyScale; return (Vector2)transform.position + new Vector2(center.x * s.x, center.y * s.y); }
        }

        internal virtual bool OverlapsCircle(Vector2 point, float radius) { return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override bool OverlapsCircle(Vector2 point, float radius)
        {
            Vector3 s = transform.lossyScale;
            Vector2 c = WorldCenter, half = new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
            // The box is tested as axis-aligned in world space, with the transform's rotation
            // ignored, while Unity's box collider turns with its transform.
            var nearest = new Vector2(Mathf.Clamp(point.x, c.x - half.x, c.x + half.x), Mathf.Clamp(point.y, c.y - half.y, c.y + half.y));
            return (nearest - point).magnitude <= radius;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override bool OverlapsCircle(Vector2 point, float r)
        {
            Vector3 s = transform.lossyScale;
            return (WorldCenter - point).magnitude <= r + radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }
    }

    public class Collision2D
    {
        /// <summary>The stand-in's own: a contact with the given collider, for the host to send.</summary>
        public Collision2D(Collider2D collider) { this.collider = collider; }

        public Collider2D collider { get; private set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~4;
        private static readonly List<KeyValuePair<Collider2D, Collider2D>> ignored = new List<KeyValuePair<Collider2D, Collider2D>>();

        /// <summary>Every enabled collider in the layers of the mask that touches the circle.</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Array.FindAll(Object.FindObjectsOfType<Collider2D>(),
                c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.OverlapsCircle(point, radius));
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            ignored.RemoveAll(p => (p.Key == collider1 && p.Value == collider2) || (p.Key == collider2 && p.Value == collider1));
            if (ignore) ignored.Add(new KeyValuePair<Collider2D, Collider2D>(collider1, collider2));
        }

        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            return ignored.Exists(p => (p.Key == collider1 && p.Value == collider2) || (p.Key == collider2 && p.Value == collider1));
        }
    }
}
