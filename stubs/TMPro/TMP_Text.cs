// Stand-in for TextMeshPro's TMP_Text base (TMPro not available here): text and face color, nothing drawn.
using UnityEngine;

namespace TMPro
{
    public abstract class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        public string text { get; set; } = "";
        public Color32 faceColor { get; set; } = new Color32(255, 255, 255, 255);
    }
}
