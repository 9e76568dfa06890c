/*
 * Registry of levels keyed by number, reached through the static i created by the static
 * constructor. Every Add path runs LevelModel.Init before storing, so the derived flags reflect
 * the user's progress at insertion time. A later level with the same number replaces the earlier
 * one. Only the list overload updates the static minLevel and maxLevel bounds.
 */
using System.Collections.Generic; 

public class LevelsList
{
	public static LevelsList i;
	public List<LevelModel> levels;
	public Dictionary<int, LevelModel> map = new Dictionary<int, LevelModel>();
	public static int minLevel = 9999999;
	public static int maxLevel;
	
	public LevelsList()
	{
		
	}
	static LevelsList() {
		if ( i == null ) {
			i = new LevelsList();
		}
	}
	public static void Create(){}
	
	/// <summary>
	/// Re-adds the deserialized levels list through the list overload, so each level is initialized
	/// and mapped.
	/// </summary>
	public void Init() {
		if ( levels != null ) {
			Add(levels);
		}
	}
	
	private void MapLevel(LevelModel level)
	{
		if ( ! map.ContainsKey(level.number) ) {
			map.Add(level.number, level);
		}
		map[level.number] = level;
	}
	
	public void Add(List<LevelModel> list)
	{
		foreach( LevelModel lv in list ) {
			lv.Init();
			if ( LevelsList.minLevel > lv.number ) {
				LevelsList.minLevel = lv.number;
			}
			if ( LevelsList.maxLevel < lv.number ) {
				LevelsList.maxLevel = lv.number;
			}
			MapLevel(lv);
		}
	}
	
	public void Add(LevelModel lv)
	{
		lv.Init();
		MapLevel(lv);
	}
	public void Add(LevelsList list)
	{
		foreach( LevelModel lv in list.levels ) {
			lv.Init();
			MapLevel(lv);
		}
	}
}
