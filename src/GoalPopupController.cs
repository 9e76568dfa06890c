/*
 * Slides a goal banner in from above, holds it, slides it out below and parks it again, after
 * filling its texts and image for the scorer. The static Show uses the instance stored by Start,
 * so it works only once this component has started.
 */
using System;
using TMPro;
using UnityEngine;


public class GoalPopupController : MonoBehaviour
{
  public float transitionTime;
  public float stayTime;

  public TextMeshPro goalText;
  public TextMeshPro playerText;
  public GameObject playerImage;
  public GameObject playerImageFrame;

  static GoalPopupController i;
  
  // Use this for initialization
  void Start ()
  {
    i = this;
    gameObject.transform.position = new Vector3(0, 15, 0);
  }

  public static void Show(PlayerModel player) {
    i.playerImageFrame.SetActive(false);
    // Vanilla teams get no scorer line and the ball image. For playerId 0 the user's name is shown
    // unless it starts with Guest. Other players get a translated line with their name and their
    // own image.
    if(GlobalConfig.teamProps.vanilla) {
      i.playerText.text = String.Empty;
      i.goalText.text = Mgl.I18n.Instance.__("goal!");
      i.playerImage.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Images/GoalBall");
    } else {
      if(player.playerId == 0) {
        i.playerText.text = UserModel.i.name.StartsWith("Guest") ? String.Empty : UserModel.i.name;
        i.goalText.text = Mgl.I18n.Instance.__("goal!");
        i.playerImage.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Images/GoalBall");
      } else {
        i.playerText.text = Mgl.I18n.Instance.__("playerScored", player.name);
        i.goalText.text = Mgl.I18n.Instance.__("goal!");
        i.playerImage.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(player.image);
      }
    }
      
    LeanTween.moveLocalY(i.gameObject, 0, i.transitionTime)
      .setEase(LeanTweenType.easeOutQuad)
      .setOnComplete(
        () => {
          // Starts only after the slide-in ends, and waits stayTime before leaving.
          LeanTween.moveLocalY(i.gameObject, -15, i.transitionTime)
            .setEase(LeanTweenType.easeInQuad)
            .setDelay(i.stayTime)
            .setOnComplete(
              () => {
                i.gameObject.transform.position = new Vector3(0, 15, 0);
              }
            );
        }
      );
  }
}
