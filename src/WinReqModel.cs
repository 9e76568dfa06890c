/*
 * Serializable record holding a single goal count.
 */
using System;

#pragma warning disable 0414
#pragma warning disable 0219

[Serializable]
public class WinReqModel {
  public int goals ;
}
