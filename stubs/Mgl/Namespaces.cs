// Stand-in for the Mgl.Api and Mgl.Core namespaces (Mgl library, not available here): the game
// only names them in `using` directives, so each holds one internal placeholder type.
namespace Mgl.Api
{
    internal static class Placeholder
    {
    }
}

namespace Mgl.Core
{
    internal static class Placeholder
    {
    }
}
