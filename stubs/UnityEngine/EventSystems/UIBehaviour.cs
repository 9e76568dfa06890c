// Stand-in for UnityEngine.EventSystems.UIBehaviour (engine not available here): the base of UI components.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
