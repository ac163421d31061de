// Stand-ins for Unity's 2D colliders (Collider2D, BoxCollider2D, CircleCollider2D, EdgeCollider2D).
// Nothing is solved: a collider is a shape placed by its transform, used by the trigger pass and
// the queries in Physics2D. Shapes keep Unity's defaults (box 1x1, circle radius 0.5, edge from
// (-0.5, 0) to (0.5, 0)).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour, IEngineUpdate
    {
        static readonly List<Collider2D> s_all = new List<Collider2D>();

        [SerializeField] bool m_IsTrigger;
        [SerializeField] Vector2 m_Offset;

        public Collider2D() { s_all.Add(this); }

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }

        /// <summary>The Rigidbody2D on this object or the nearest parent that has one.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_parent)
                {
                    Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        /// <summary>World axis-aligned box of the shape; empty when the collider is disabled or its
        /// object inactive, as in Unity.</summary>
        public Bounds bounds { get { return IsLive ? WorldBounds() : new Bounds(); } }

        /// <summary>Whether the two colliders were in contact at the last physics step. A missing
        /// collider is logged as an error (Unity throws there, and logs it) and is not touching.</summary>
        public bool IsTouching(Collider2D collider)
        {
            if (collider == null) { Debug.LogError("ArgumentNullException: Value cannot be null. Parameter name: collider"); return false; }
            return IsLive && collider.IsLive && Physics2D.InContact(this, collider);
        }

        // --- engine side ---------------------------------------------------------------------

        internal bool IsLive { get { return !m_destroyed && m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; } }

        /// <summary>Every live collider, in creation order.</summary>
        internal static List<Collider2D> Live()
        {
            s_all.RemoveAll(c => c.m_destroyed);
            List<Collider2D> live = new List<Collider2D>();
            foreach (Collider2D c in s_all) if (c.IsLive) live.Add(c);
            return live;
        }

        internal virtual Bounds WorldBounds() { return new Bounds(transform.TransformPoint(m_Offset), Vector3.zero); }

        /// <summary>Whether the shape reaches the circle (the shape's box, unless it knows better).</summary>
        internal virtual bool OverlapsCircle(Vector2 center, float radius)
        {
            Bounds b = WorldBounds();
            Vector2 closest = new Vector2(Mathf.Clamp(center.x, b.min.x, b.max.x), Mathf.Clamp(center.y, b.min.y, b.max.y));
            return (closest - center).sqrMagnitude <= radius * radius;
        }

        /// <summary>Whether the two shapes overlap: circles exactly against circles and any shape;
        /// other shapes by their boxes, in x and y only.</summary>
        internal static bool Overlap(Collider2D a, Bounds ab, Collider2D b, Bounds bb)
        {
            CircleCollider2D ca = a as CircleCollider2D;
            if (ca != null) return b.OverlapsCircle(ca.WorldCenter(), ca.WorldRadius());
            CircleCollider2D cb = b as CircleCollider2D;
            if (cb != null) return a.OverlapsCircle(cb.WorldCenter(), cb.WorldRadius());
            return ab.min.x <= bb.max.x && ab.max.x >= bb.min.x && ab.min.y <= bb.max.y && ab.max.y >= bb.min.y;
        }

        internal static Bounds BoxOf(IEnumerable<Vector3> points)
        {
            bool first = true;
            Bounds b = new Bounds();
            foreach (Vector3 p in points)
            {
                if (first) { b = new Bounds(p, Vector3.zero); first = false; }
                else b.Encapsulate(p);
            }
            return b;
        }

        void IEngineUpdate.EngineFixedUpdate() { Physics2D.StepIfDue(); }
        void IEngineUpdate.EngineUpdate() { }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        internal override Bounds WorldBounds()
        {
            Vector2 h = m_Size * 0.5f;
            Vector2 o = offset;
            return BoxOf(new[]
            {
                transform.TransformPoint(new Vector3(o.x - h.x, o.y - h.y)),
                transform.TransformPoint(new Vector3(o.x + h.x, o.y - h.y)),
                transform.TransformPoint(new Vector3(o.x - h.x, o.y + h.y)),
                transform.TransformPoint(new Vector3(o.x + h.x, o.y + h.y)),
            });
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;

        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal Vector2 WorldCenter() { return transform.TransformPoint(offset); }
        internal float WorldRadius()
        {
            Vector3 s = transform.lossyScale;
            return m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }

        internal override Bounds WorldBounds()
        {
            float r = WorldRadius();
            return new Bounds(transform.TransformPoint(offset), new Vector3(2f * r, 2f * r, 0f));
        }

        internal override bool OverlapsCircle(Vector2 center, float r)
        {
            float reach = WorldRadius() + r;
            return (WorldCenter() - center).sqrMagnitude <= reach * reach;
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        [SerializeField] Vector2[] m_Points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        /// <summary>The chain's points in the object's space (a copy, as in Unity).</summary>
        public Vector2[] points
        {
            get { return (Vector2[])m_Points.Clone(); }
            set
            {
                if (value == null || value.Length < 2) throw new ArgumentException("An edge needs at least two points");
                m_Points = (Vector2[])value.Clone();
            }
        }
        public int pointCount { get { return m_Points.Length; } }

        List<Vector3> WorldPoints()
        {
            List<Vector3> world = new List<Vector3>(m_Points.Length);
            foreach (Vector2 p in m_Points) world.Add(transform.TransformPoint(p + offset));
            return world;
        }

        internal override Bounds WorldBounds() { return BoxOf(WorldPoints()); }

        /// <summary>Whether a segment of the chain comes within the radius of the circle's centre.</summary>
        internal override bool OverlapsCircle(Vector2 center, float radius)
        {
            List<Vector3> w = WorldPoints();
            for (int i = 0; i + 1 < w.Count; i++)
            {
                Vector2 a = w[i], b = w[i + 1];
                Vector2 ab = b - a;
                float len2 = ab.sqrMagnitude;
                float t = len2 == 0f ? 0f : Mathf.Clamp01(Vector2.Dot(center - a, ab) / len2);
                if ((a + ab * t - center).sqrMagnitude <= radius * radius) return true;
            }
            return false;
        }
    }
}
