// Stand-in for the UnityEngine.Monetization namespace (Unity Ads SDK, not available here): the game
// only names it in a `using` directive, so it holds one internal placeholder type.
namespace UnityEngine.Monetization
{
    internal static class Placeholder
    {
    }
}
