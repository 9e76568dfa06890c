/*
 * Records whether a tutorial, identified by its id, has been seen, and a seen timestamp.
 */
using UnityEngine;

#pragma warning disable 0414
#pragma warning disable 0219

public class TutorialModel {
  public string tutorialId ;
  public bool seen ;
  public float seenTs ;

  public TutorialModel ()
  {
  }

  public TutorialModel (string tutorialId)
  {
    this.tutorialId = tutorialId ;
  }
}
