/*
 * 2D position stored as x and y floats; the constructor drops z. The Vector3 overloads set z to 0,
 * or to zOffset itself rather than an offset, and ResetTo overwrites both coordinates from a
 * Vector2.
 */
using UnityEngine;

[System.Serializable]
public class PositionModel {
	public float x;
	public float y;
	
	public PositionModel(Vector3 v3) {
		x = v3.x;
		y = v3.y;
	}
	
	public Vector3 Vector3() {
		return new UnityEngine.Vector3(x, y, 0 );
	}
	
	public Vector3 Vector3(float xOffset, float yOffset, float zOffset) {
		return new UnityEngine.Vector3(x+xOffset, y+yOffset, zOffset );
	}

	public Vector2 Vector2() {
		return new UnityEngine.Vector2(x, y );
	}

	public Vector2 Vector2(float xOffset, float yOffset) {
		return new UnityEngine.Vector2(x+xOffset, y+yOffset );
	}

	public void ResetTo(Vector2 v) {
		x = v.x;
		y = v.y;
	}

}
