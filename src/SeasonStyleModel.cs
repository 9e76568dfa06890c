/*
 * Season style: two ColorModel number colours, an unplayed level colour string, and pitch and
 * overlay sprite names.
 */
using UnityEngine;

[System.Serializable]
public class SeasonStyleModel  {
  public ColorModel shirtNumberColor;
  public ColorModel unplayedNumberColor;
  public string unplayedLevelColor;
  public string pitchSprite;
  public string pitchOverlaySprite;
}
