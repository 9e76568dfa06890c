/*
 * Animates this object's RectTransform anchoredPosition from where it is now to the bound Vector2,
 * over 0.3 seconds with a cubic ease-out.
 */
using UnityEngine;
using UnityEngine.UI;
using Slash.Unity.DataBind.Foundation.Setters;

namespace Slash.Unity.DataBind.Foundation.Setters {
    [AddComponentMenu("Data Bind/Foundation/Setters/[DB] UI Local Position Setter")]
    public class UiLocalPositionSetter : GameObjectSingleSetter<Vector2> {
        protected override void OnValueChanged(Vector2 newValue) {
            var pos = (base.transform as RectTransform).anchoredPosition;

            LeanTween.value(base.gameObject, (Vector2 val) => {
                // The transform is fetched again on each tween update.
                var newRectTransform = (base.transform as RectTransform);
                newRectTransform.anchoredPosition = val;
            }, pos, newValue, 0.3f).setEase(LeanTweenType.easeOutCubic);
        }
    }
}
