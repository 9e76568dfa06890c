/*
 * Describes a season: number, unlock and current flags, background image, style, shared generic
 * objects and its own LevelsList; Init does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class SeasonModel  {
	public string id;
	public int number;
	public bool isUnlocked;
	public bool isCurrent;
	public string bgImageUrl;
	public SeasonStyleModel style;
	
	public List<LevelObjectModel> genericObjects;
	
	public LevelsList seasonLevels;

	public SeasonModel() {}
	public void Init()
	{

	}
}
