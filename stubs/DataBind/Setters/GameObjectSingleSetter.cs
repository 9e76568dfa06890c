// Stand-in for Slash.Unity.DataBind's GameObjectSingleSetter<T> (Data Bind for Unity, not available
// here): a single setter that acts on its own game object.
namespace Slash.Unity.DataBind.Foundation.Setters
{
    public abstract class GameObjectSingleSetter<T> : SingleSetter<T>
    {
    }
}
