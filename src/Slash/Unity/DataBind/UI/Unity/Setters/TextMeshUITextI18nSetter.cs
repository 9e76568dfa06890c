/*
 * Shows the bound string in a TextMeshProUGUI label. When i18nKey is set, the bound string is
 * first passed with that key to the translator.
 */
using UnityEngine;
using TMPro;


using Slash.Unity.DataBind.Foundation.Setters;
using Mgl;

namespace Slash.Unity.DataBind.UI.Unity.Setters
{
    /// <summary>
    /// Setter that parses using the I18n key
    /// </summary>
    [AddComponentMenu("Data Bind/UnityUI/Setters/[DB] TextMeshPro UI i18n Setter (Unity)")]
    public class TextMeshUITextI18nSetter : ComponentSingleSetter<TextMeshProUGUI, string>
    {

        /// <summary>
        /// A null or empty key turns off translation, so the raw bound value is shown.
        /// </summary>
        public string i18nKey;
        I18n i18n = I18n.Instance;

        protected override void OnValueChanged(string newValue)
        {
            if (this.Target != null) {

                if (!string.IsNullOrEmpty(i18nKey)) {
                    // The bound value is passed as the second argument of the lookup.
                    newValue = i18n.__(i18nKey, newValue);
                }
                this.Target.text = newValue;
            }
        }
    }
}
