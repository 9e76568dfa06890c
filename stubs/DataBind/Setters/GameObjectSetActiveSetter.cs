// Stand-in for Slash.Unity.DataBind's GameObjectSetActiveSetter (Data Bind for Unity, not available
// here): shows its own game object while the bound value is true, hides it otherwise.
namespace Slash.Unity.DataBind.Foundation.Setters
{
    public class GameObjectSetActiveSetter : GameObjectSingleSetter<bool>
    {
        protected override void OnValueChanged(bool newValue)
        {
            gameObject.SetActive(newValue);
        }
    }
}
