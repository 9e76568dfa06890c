/*
 * Builds team-specific Resources paths and text keys. Each image property prefixes a fixed name
 * with "Team/", and the text key prepends the lower-cased team bundle. The static constructor
 * creates the single instance, and Create only forces that to happen.
 */
using System;
using UnityEngine;
using Ludiq ;

#pragma warning disable 0414
#pragma warning disable 0219

public class StateModel {

  public static StateModel i;

  /// <summary>
  /// Read from GlobalConfig once when the type initializes, whereas TeamTextKey reads
  /// GlobalConfig.teamBundle on every call.
  /// </summary>
  public static string teamBundle = GlobalConfig.teamBundle;

  static StateModel ()
  {
    if (i == null) {
      i = new StateModel ();
    }
  }

  public static void Create ()
  {
  }

  public static string TeamResourcePath (string spriteName)
  {
    // For example, "ShopItem-Gold" resolves to "Team/ShopItem-Gold", a path that Resources.Load
    // treats as relative to a Resources folder.
    return "Team/" + spriteName ;
  }

  public static string TeamTextKey (string key)
  {
    // No separator is added, so bundle "ABC" with key "Yalla" gives "abcYalla".
    return GlobalConfig.teamBundle.ToLower() + key ;
  }

  public string playerTopDisk {
    get {
      return TeamResourcePath ("PlayerTopLogo");
    }
  }

  public string playerBody {
    get {
      return TeamResourcePath ("PlayerBody");
    }
  }

  public string pitchLogo {
    get {
      return TeamResourcePath ("PitchLogo");
    }
  }

  public string opponentTop {
    get {
      return TeamResourcePath ("OpponentTop");
    }
  }

  public string opponentBody {
    get {
      return TeamResourcePath ("OpponentBody");
    }
  }

  public string mapSign {
    get {
      return TeamResourcePath ("MapSign");
    }
  }

  public string scarf {
    get {
      return TeamResourcePath ("Scarf");
    }
  }

  public string snowman {
    get {
      return TeamResourcePath ("Snowman");
    }
  }

  public string goldStar {
    get {
      return TeamResourcePath ("GoldStar");
    }
  }

  public string win1 {
    get {
      return TeamResourcePath ("Win1");
    }
  }

  public string win2 {
    get {
      return TeamResourcePath ("Win2");
    }
  }

  public string win3 {
    get {
      return TeamResourcePath ("Win3");
    }
  }

  public string mapS01LeftBarrier {
    get {
      return TeamResourcePath ("BarrierLeft");
    }
  }

  public string mapS01RightBarrier {
    get {
      return TeamResourcePath ("BarrierRight");
    }
  }

  public string loveSign {
    get {
      return TeamResourcePath ("LoveSign");
    }
  }

  public string yallaTxt {
    get {
      return TeamTextKey ("Yalla");
    }
  }

  public string splash {
    get {
      return TeamResourcePath ("Splash");
    }
  }
}
