// Stand-in for UnityEngine.UI.Text (engine not available here): holds the text the host's show prints.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }
}
