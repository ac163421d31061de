// Stand-ins for Unity's Renderer, SpriteRenderer, MeshRenderer and TrailRenderer. Nothing is
// drawn: renderers keep what the game sets (enabled, sorting, colour, flip, trail time) and give
// world bounds from their transform.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] string m_SortingLayerName = "Default";
        [SerializeField] int m_SortingOrder;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value ?? "Default"; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

        /// <summary>World axis-aligned box; a point at the object's position unless the renderer
        /// knows its size.</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        /// <summary>The world box of a local box placed by this renderer's transform.</summary>
        internal Bounds WorldBox(Vector3 localCenter, Vector3 localSize)
        {
            Vector3 h = localSize * 0.5f;
            Bounds b = new Bounds(transform.TransformPoint(localCenter - h), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z);
                b.Encapsulate(transform.TransformPoint(localCenter + corner));
            }
            return b;
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_FlipX;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }

        /// <summary>The sprite's box (centred on its pivot, the object's position) scaled and placed
        /// by the transform; a point when there is no sprite.</summary>
        public override Bounds bounds
        {
            get
            {
                if (m_Sprite == null) return base.bounds;
                Vector2 s = m_Sprite.size;
                return WorldBox(Vector3.zero, new Vector3(s.x, s.y, 0f));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        [SerializeField] Bounds m_LocalBounds;

        public override Bounds bounds { get { return WorldBox(m_LocalBounds.center, m_LocalBounds.size); } }
    }

    public class TrailRenderer : Renderer
    {
        [SerializeField] float m_Time = 5f;

        /// <summary>How long, in seconds, a point of the trail lasts.</summary>
        public float time { get { return m_Time; } set { m_Time = value; } }

        /// <summary>Removes every point of the trail (there are none to draw here).</summary>
        public void Clear() { }
    }
}
