// Stand-in for TextMeshPro's TextMeshPro component (TMPro not available here): world-space text the host's show prints.
namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
    }
}
