/*
 * Holds RGBA channels on a 0–255 scale; color() divides each by 255, so 255 becomes 1 and 0 stays
 * 0.
 */
using System;
using UnityEngine;

[Serializable]
public class ColorModel
{
	public float r;

	public float g;

	public float b;

	public float a;

	public Color color()
	{
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}
}
