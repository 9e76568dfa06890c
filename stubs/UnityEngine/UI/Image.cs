// Stand-in for UnityEngine.UI.Image (engine not available here): a sprite and fill amount, nothing drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }
}
