// Stand-in for Unity's Gizmos (editor scene-view drawing from OnDrawGizmos): nothing is drawn
// and the frame loop never calls OnDrawGizmos; the colour is kept.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
