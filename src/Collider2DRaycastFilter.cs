/*
 * Narrows UI raycast hits to the shape of the attached 2D collider. A pointer counts only when its
 * screen point maps onto the rect's plane and the resulting world point lies inside the collider.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform), typeof(Collider2D))]
public class Collider2DRaycastFilter : MonoBehaviour, ICanvasRaycastFilter
{
	private Collider2D myCollider;
	private RectTransform rectTransform;

	void Awake()
	{
		myCollider = GetComponent<Collider2D>();
		rectTransform = GetComponent<RectTransform>();
	}

	public bool IsRaycastLocationValid(Vector2 screenPos, Camera eventCamera)
	{
		Vector3 worldPoint = Vector3.zero;
		// If the point can't be projected onto the rect's plane, the hit is rejected without
		// testing the collider.
		bool isValid = RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, screenPos, eventCamera, out worldPoint);
		if (isValid)
			isValid = myCollider.OverlapPoint(worldPoint);
		return isValid;
	}
}
