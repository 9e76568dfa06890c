/*
 * Describes one shop product parsed from JSON. Init adds display data, a sprite from the team
 * resources and a translated name, and baseProductId strips a trailing level segment from the
 * product id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json ;

#pragma warning disable 0414
#pragma warning disable 0219

public class ShopItemModel {
  public string productId;
  public string name;
  public string displayName ;
  public string item ;
  public float quantity ;
  public float price ;
  [JsonIgnore]
  public string displayPrice;
  public float priceUsd ;
  public float originalPriceUsd ;
  public bool isAdsFree ;
  public bool isBestValue ;
  public bool isMostPopular ;
  public int salePct ;
  public int bonusPct ;
  public Sprite sprite ;

  // not from API
  [JsonIgnore]
  public Action onBuy ;

  public bool hasSalePct {
    get {
      return salePct > 0 ;
    }
  }

  public bool hasBonusPct {
    get {
      return false ;
    }
  }

  public void Init ()
  {
    try {
      // If loading or translating throws, the exception is swallowed and sprite or displayName
      // stays as it was.
      sprite = Resources.Load<Sprite>(StateModel.TeamResourcePath("ShopItem-" + name)) ;
      displayName = Mgl.I18n.Instance.__ (name) ;
    } catch (Exception) {
    }
  }

  [JsonIgnore]
  public string baseProductId {
    get {
      var ret = productId ;
      try {
        // For example, "coins_pack_lvl3" splits into coins, pack and lvl3, and dropping the last
        // part gives "coins_pack". Only the final segment is removed once "_lvl" appears anywhere,
        // and there are then always at least two parts.
        if (productId != null && productId.Contains("_lvl")) {
          var arr = productId.Split('_') ;
          var list = new List<string>(arr) ;
          list.RemoveAt(arr.Length - 1) ;
          arr = list.ToArray() ;
          ret = string.Join("_", arr) ;
        }
      } catch (Exception e) {
        UnityEngine.Debug.Log(e) ;
      }
      return ret ;
    }
  }
}
