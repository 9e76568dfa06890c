// Stand-in for UnityEngine.UI layout groups (engine not available here): spacing settings; the preferred height is the
// children's heights plus spacing; nothing is laid out.
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : EventSystems.UIBehaviour
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public float preferredHeight
        {
            get
            {
                float height = 0f;
                int count = 0;
                foreach (Transform child in transform)
                {
                    if (child.gameObject.activeSelf)
                    {
                        height += ((RectTransform)child).sizeDelta.y;
                        count++;
                    }
                }
                return height + spacing * System.Math.Max(0, count - 1);
            }
        }
    }
}
