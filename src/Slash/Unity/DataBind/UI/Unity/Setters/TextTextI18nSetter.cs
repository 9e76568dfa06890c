using UnityEngine;
using UnityEngine.UI;


using Slash.Unity.DataBind.Foundation.Setters;
using Mgl;

namespace Slash.Unity.DataBind.UI.Unity.Setters
{
    /// <summary>
    /// Component to change the text of a Unity UI Text label. Requires a component of type UnityEngine.UI.Text.
    /// </summary>
    [AddComponentMenu("Data Bind/UnityUI/Setters/[DB] Text i18n Setter (Unity)")]
    public class TextTextI18nSetter : ComponentSingleSetter<Text, string>
    {

        /// <summary>
        /// Translation key; the bound value goes to the lookup as its argument.
        /// </summary>
        public string i18nKey;
        I18n i18n = I18n.Instance;

        protected override void OnValueChanged(string newValue)
        {
            if (this.Target != null) {

                // With no key set, the bound value is shown untranslated, null included.
                if (!string.IsNullOrEmpty(i18nKey)) {
                    newValue = i18n.__(i18nKey, newValue);
                }
                this.Target.text = newValue;
            }
        }
    }
}
