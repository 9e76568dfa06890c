// Stand-in for UnityEngine.UI.Selectable (engine not available here): interactable state.
namespace UnityEngine.UI
{
    public class Selectable : EventSystems.UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }
}
