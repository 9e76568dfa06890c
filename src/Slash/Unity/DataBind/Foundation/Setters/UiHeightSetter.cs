/*
 * Animates the height of this object's RectTransform toward a value computed from the bound float,
 * over 0.3 seconds with a cubic ease-out. If maxHeight is positive, the value is a fraction
 * between minHeight and maxHeight; otherwise a positive unitHeight scales it; otherwise it is used
 * as the height itself. When a LayoutElement is present, its minimum and preferred heights are
 * animated instead of sizeDelta.
 */
using UnityEngine;
using UnityEngine.UI;
using Slash.Unity.DataBind.Foundation.Setters;

namespace Slash.Unity.DataBind.Foundation.Setters {
    [AddComponentMenu("Data Bind/Foundation/Setters/[DB] UI Height Setter")]
    public class UiHeightSetter : GameObjectSingleSetter<float> {

        public float minHeight;

        public float maxHeight;

        public float unitHeight;

        protected override void OnValueChanged( float newValue) {

            float hgt;

            var size = (base.transform as RectTransform).sizeDelta;

            if (maxHeight > 0) {
                // The value is not clamped here: min 20, max 120 and value 0.5 give 70, while 1.5
                // gives 170.
                hgt = minHeight + ((maxHeight - minHeight) * newValue);
            } else if (unitHeight > 0) {
                hgt = unitHeight * newValue;
            } else {
                hgt = newValue;
            }

            LayoutElement layout = base.gameObject.GetComponent<LayoutElement>();
            if (layout != null) {
                // This tween still starts from sizeDelta.y, not from the LayoutElement's current
                // heights.
                LeanTween.value(base.gameObject, (float val) => {
                    layout.minHeight = val;
                    layout.preferredHeight = val;
                }, size.y, hgt, 0.3f).setEase(LeanTweenType.easeOutCubic);
            } else {
                LeanTween.value(base.gameObject, (float val) => {
                    var newRectTransform = (base.transform as RectTransform);
                    // The width captured when the value arrived is kept on every frame.
                    newRectTransform.sizeDelta = new Vector2(size.x, val);
                }, size.y, hgt, 0.3f).setEase(LeanTweenType.easeOutCubic);
            }
        }
    }
}
