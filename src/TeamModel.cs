/*
 * Holds one shared team record with a name and image URL, created on first use of the type.
 */
using UnityEngine;
using Ludiq ;

#pragma warning disable 0414
#pragma warning disable 0219

public class TeamModel {

  public static TeamModel i;
  public string name ;
  public string imageUrl ;

  static TeamModel ()
  {
    if (i == null) {
      i = new TeamModel ();
    }
  }

  public static void Create ()
  {
  }
}
