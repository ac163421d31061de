// Stand-in for Unity's UIBehaviour (UnityEngine.EventSystems): the script base of every UI component.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
