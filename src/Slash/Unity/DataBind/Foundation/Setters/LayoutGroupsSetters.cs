/*
 * Data-bound setters that adjust a layout group on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using Slash.Unity.DataBind.Foundation.Setters;
using Slash.Unity.DataBind.UI.Unity.Setters;

namespace Slash.Unity.DataBind.Foundation.Setters
{
	[AddComponentMenu("Data Bind/Foundation/Setters/[DB] Horizontal LayoutGroup Spacing Setter")]
	public class HorizontalLayoutGroupSpacingSetter : GameObjectSingleSetter<float>
	{
		public float totalSpace;
		
		protected override void OnValueChanged( float maxItems )
		{
			HorizontalLayoutGroup hlg = GetComponent<HorizontalLayoutGroup>();
			// With no items there is nothing to space, and the spacing stays as it was.
			if ( maxItems > 0 ) {
				// The spacing is 5% over an even share, e.g. `totalSpace` 100 and 4 items gives
				// 26.25.
				hlg.spacing = ( totalSpace * 1.05f ) / maxItems;
			}
		}
	}


	[AddComponentMenu("Data Bind/Foundation/Setters/[DB] Horizontal LayoutGroup Spacing Setter")]
	public class LayoutGroupPrefabSetter : GameObjectSingleSetter<string>
	{
		protected override void OnValueChanged( string prefab )
		{
			LayoutGroupItemsSetter itemsSetter = GetComponent<LayoutGroupItemsSetter>();
			// The value is a prefab name under Resources/Prefabs, assigned to the sibling
			// `LayoutGroupItemsSetter`.
			itemsSetter.Prefab = Resources.Load<GameObject>( "Prefabs/" + prefab );
		}
	}
}
