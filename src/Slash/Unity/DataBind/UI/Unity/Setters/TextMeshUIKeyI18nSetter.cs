/*
 * Shows the translation of the bound key in a TextMeshProUGUI label. A null key clears the label,
 * and when there is no target the change is ignored.
 */
using UnityEngine;
using TMPro;


using Slash.Unity.DataBind.Foundation.Setters;
using Mgl;

namespace Slash.Unity.DataBind.UI.Unity.Setters
{
    /// <summary>
    /// Setter for the TextMeshPro components by I18n Key
    /// </summary>
    [AddComponentMenu("Data Bind/UnityUI/Setters/[DB] TextMeshPro UI Key i18n Setter (Unity)")]
    public class TextMeshUIKeyI18nSetter : ComponentSingleSetter<TextMeshProUGUI, string>
    {
        /// <summary>
        /// The I18n instance is read once, when the component's fields are initialized.
        /// </summary>
        I18n i18n = I18n.Instance;

        protected override void OnValueChanged(string newValue)
        {
            if (this.Target != null) {
                string val = string.Empty;
                if (newValue != null) {
                    val = i18n.__(newValue);
                }
                this.Target.text = val;
            }
        }
    }
}
