using UnityEngine;
using UnityEngine.UI;


using Slash.Unity.DataBind.Foundation.Setters;
using Mgl;

namespace Slash.Unity.DataBind.UI.Unity.Setters
{
    /// <summary>
    /// Component to change the text of a Unity UI Text label. Requires a component of type UnityEngine.UI.Text.
    /// </summary>
    [AddComponentMenu("Data Bind/UnityUI/Setters/[DB] Text Key i18n Setter (Unity)")]
    public class TextKeyI18nSetter : ComponentSingleSetter<Text, string>
    {
        /// <summary>
        /// Singleton fetched once when the component is created and reused for every change.
        /// </summary>
        I18n i18n = I18n.Instance;

        protected override void OnValueChanged(string newValue)
        {
            if (this.Target != null) {
                string val = string.Empty;
                // A null key leaves the label empty instead of being looked up.
                if (newValue != null) {
                    val = i18n.__(newValue);
                }
                this.Target.text = val;
            }
        }
    }
}
