// Stand-in for Unity's TextMesh (3D text): keeps its text; nothing is drawn.
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        [SerializeField] string m_Text = "";

        public string text { get { return m_Text; } set { m_Text = value; } }
    }
}
