/*
 * Animates the width of this object's RectTransform over 0.3 seconds, using LeanTween's default
 * easing. It uses the same three modes as the height setter: a clamped fraction between minWidth
 * and maxWidth, a count of unitWidth plus fixedExtra, or the raw value.
 */
using UnityEngine;
using UnityEngine.UI;
using Slash.Unity.DataBind.Foundation.Setters;

namespace Slash.Unity.DataBind.Foundation.Setters {
    [AddComponentMenu("Data Bind/Foundation/Setters/[DB] UI Width Setter")]
    public class UiWidthSetter : GameObjectSingleSetter<float> {

        public float minWidth = 0;

        public float maxWidth = 0;

        public float unitWidth = 0;

        public float fixedExtra = 0;

        protected override void OnValueChanged( float newValue) {
            var size = (base.transform as RectTransform).sizeDelta;

            float wd;

            if (maxWidth > 0) {
                //Prevents the variable from going over 1.0
                if (newValue > 1) {
                    newValue = 1;
                }

                // With min 50, max 250 and value 0.25, the width is 50 + 200 × 0.25 = 100.
                wd = minWidth + ((maxWidth - minWidth) * newValue);
            } else if (unitWidth > 0) {
                // fixedExtra applies only in this mode: unit 10, value 3 and extra 5 give 35.
                wd = (unitWidth * newValue) + fixedExtra;
            } else {
                wd = newValue;
            }


            LeanTween.value(base.gameObject, (float val) => {
                var newRectTransform = (base.transform as RectTransform);
                // The height captured when the value arrived is kept.
                newRectTransform.sizeDelta = new Vector2(val, size.y);
            }, size.x, wd, 0.3f);
        }
    }
}
