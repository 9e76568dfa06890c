// Stand-in for LeanTween's LeanLoader image loader (not available here): no download; a blank texture is handed to
// setOnLoad on the next frame, as a finished load would be.
using UnityEngine;

public static class LeanLoader
{
    public static void load(string url, LLOptions options)
    {
        var tex = new Texture2D(64, 64) { name = url };
        LeanTween.delayedCall(0f, () => options.onLoad?.Invoke(tex));
    }
}
