// Stand-in for Unity's Canvas and CanvasRenderer (UnityEngine, UI module). Nothing is drawn: a
// canvas keeps its sort order and scale factor, a canvas renderer the alpha its graphic fades to.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        int m_SortingOrder;
        float m_ScaleFactor = 1f;

        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        /// <summary>Scale applied to the UI below this canvas (set by the host, as the scaler would).</summary>
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }
    }

    public sealed class CanvasRenderer : Component
    {
        float m_Alpha = 1f;

        public void SetAlpha(float alpha) { m_Alpha = alpha; }
        public float GetAlpha() { return m_Alpha; }
    }
}
