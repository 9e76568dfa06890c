// Stand-in for UnityEngine.UI.LayoutElement (engine not available here): size preferences, no layout is computed.
namespace UnityEngine.UI
{
    public class LayoutElement : EventSystems.UIBehaviour
    {
        public float minHeight { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
    }
}
