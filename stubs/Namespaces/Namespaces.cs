// Stand-in for namespaces of libraries that are not available here (DOTween, More Effective
// Coroutines, Ludiq, the Purchasing/Stores helpers, com.melremex.helpers): the game only names
// them in `using` directives, so each holds one internal placeholder type.
namespace DG.Tweening
{
    internal static class Placeholder
    {
    }
}

namespace MEC
{
    internal static class Placeholder
    {
    }
}

namespace Ludiq
{
    internal static class Placeholder
    {
    }
}

namespace Purchasing
{
    internal static class Placeholder
    {
    }
}

namespace Stores
{
    internal static class Placeholder
    {
    }
}

namespace com.melremex.helpers
{
    internal static class Placeholder
    {
    }
}
