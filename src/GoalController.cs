/*
 * Detects a ball entering this goal's trigger and lets any BallInNet component react. It then
 * raises a static goal or own-goal callback, and the cheer sound plays only when that callback is
 * set.
 */
using System;
using UnityEngine;


public class GoalController : MonoBehaviour
{
  public AudioClip goalSound;
  public bool isOpponentGoal;

  public static Action goalScoredAction;
  public static Action ownGoalScoredAction;
  
  // Use this for initialization
  void Start ()
  {
  }

  void OnTriggerEnter2D(Collider2D coll) {
    if(coll.gameObject.tag == "Ball") {
      try {
        var ballInNet = coll.gameObject.GetComponent<BallInNet>();
        if(ballInNet != null) {
          ballInNet.InNet();
        }
      } catch(Exception) {}
      if(isOpponentGoal) {
        var ball = coll.gameObject.GetComponent<BallController>();
        // The scored flag stops one ball from counting twice in the opponent goal.
        if(!ball.scored) {
          ball.Scored();
          ScoreGoal();
        }
      } else {
        ScoreOwnGoal();
      }
    }
  }

  void ScoreGoal() {
    // The goal time is recorded in the level's play events even when no callback is set.
    LevelController.playEvents.Add(new GoalPlayEvent(Time.time));
    if(goalScoredAction != null) {
      goalScoredAction();
      AudioCenter.CheersSource.PlayOneShot(goalSound, 0.5f);
    }
  }

  void ScoreOwnGoal() {
    if(ownGoalScoredAction != null) {
      ownGoalScoredAction();
      AudioCenter.CheersSource.PlayOneShot(goalSound, 0.5f);
    }
  }
}
