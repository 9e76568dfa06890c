/*
 * Keeps a shared season list and a lookup by season number, which Init fills once seasons has been
 * set.
 */
using System.Collections.Generic;

#pragma warning disable 0414
#pragma warning disable 0219

public class SeasonsList {
  public static SeasonsList i ;
  public List<SeasonModel> seasons ;
  public Dictionary<int, SeasonModel> map = new Dictionary<int, SeasonModel> () ;

  static SeasonsList () {
    if (i == null) {
      i = new SeasonsList () ;
    }
  }

  public static void Create ()
  {
  }

  void MapSeason (SeasonModel season)
  {
    // A duplicate number overwrites the earlier entry, so the last season with that number wins.
    if (!map.ContainsKey(season.number)) {
      map.Add(season.number, season);
    } else {
      map[season.number] = season;
    }
  }

  public void Init ()
  {
    if (seasons != null) {
      foreach (var s in seasons) {
        s.Init () ;
        MapSeason (s) ;
      }
    }
  }
}
