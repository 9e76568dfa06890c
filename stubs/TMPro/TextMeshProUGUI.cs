// Stand-in for TextMeshPro's TextMeshProUGUI (TMPro not available here): UI text the host's show prints.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
