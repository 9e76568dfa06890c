// Stand-in for Slash.Unity.DataBind's Context (Data Bind for Unity, not available here): the base of
// the game's data contexts. A binding reads a context's values through its Property<T> fields
// ("<name>Property" backs member "<Name>") and its C# properties; see DataBinding.
namespace Slash.Unity.DataBind.Core.Data
{
    public class Context
    {
    }
}
