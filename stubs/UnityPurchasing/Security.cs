// Stand-in for the UnityEngine.Purchasing.Security namespace (Unity IAP receipt validation, not
// available here): the game only names it in `using` directives, so it holds one internal
// placeholder type.
namespace UnityEngine.Purchasing.Security
{
    internal static class Placeholder
    {
    }
}
