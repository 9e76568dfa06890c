using UnityEngine;
using TMPro;


using Slash.Unity.DataBind.Foundation.Setters;

namespace Slash.Unity.DataBind.UI.Unity.Setters
{
    /// <summary>
    /// Component to change the text of a Unity UI Text label. Requires a component of type TMPro.TextMeshProUGUI.
    /// </summary>
    [AddComponentMenu("Data Bind/UnityUI/Setters/[DB] TextMeshPro UI Text Setter (Unity)")]
    public class TextMeshUITextSetter : ComponentSingleSetter<TextMeshProUGUI, string>
    {
        protected override void OnValueChanged(string newValue)
        {
            // Values arriving while no target is set are dropped; a null value is assigned as is.
            if (this.Target != null) {
                this.Target.text = newValue;
            }
        }
    }
}
