// Stand-in for UnityEngine.UI.ScrollRect (engine not available here): the scroll position, no scrolling.
namespace UnityEngine.UI
{
    public class ScrollRect : EventSystems.UIBehaviour
    {
        public float verticalNormalizedPosition { get; set; }
    }
}
