// Stand-in for UnityEngine.EventSystems pointer events (engine not available here): the host's clicks arrive through these.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
