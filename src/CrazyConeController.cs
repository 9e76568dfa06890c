/*
 * Keeps a cone's sprite draw order tied to its height and sends any rigidbody that leaves contact
 * with it onto a randomised course, with a hit sound.
 */
using System;
using Mgl;
using UnityEngine;


public class CrazyConeController : MonoBehaviour
{
  public AudioClip coneHitSound;
  public SpriteRenderer coneImage;
  int order;
  
  public float minCrazyAngle = 10;
  public float maxCrazyAngle = 30;
  public float minCrazyForce = 1.0f;
  public float maxCrazyForce = 2.0f;
  public float maxCrazyMag = 50.0f;
  
  // Use this for initialization
  void Start ()
  {
    order = coneImage.sortingOrder;
  }
  
  // Update is called once per frame
  void Update ()
  {
    // Lower cones draw on top: y = 0 adds 35 to the base order, and y = 7 adds 0.
    coneImage.sortingOrder = order + (int) ((14 - (transform.position.y + 7)) * 5);
  }

  void OnCollisionExit2D(Collision2D coll) {
    if(coll.rigidbody != null) {
      float crX = UnityEngine.Random.Range(minCrazyAngle, maxCrazyAngle);
      float crY = UnityEngine.Random.Range(minCrazyAngle, maxCrazyAngle);
      // Integer Random.Range excludes its maximum, so it yields -1 or 0 and each axis gets a
      // random sign.
      Vector2 crazyAngle = new Vector2(crX * (UnityEngine.Random.Range(-1, 1) >= 0 ? 1 : -1), crY * (UnityEngine.Random.Range(-1, 1) >= 0 ? 1 : -1));
      float currentVel = coll.rigidbody.velocity.magnitude;
      coll.rigidbody.velocity = coll.rigidbody.velocity + crazyAngle;
      // The new speed is the old speed times a random factor from minCrazyForce to maxCrazyForce,
      // capped on the next line at maxCrazyMag.
      coll.rigidbody.velocity = coll.rigidbody.velocity.normalized * currentVel * UnityEngine.Random.Range(minCrazyForce, maxCrazyForce);
      coll.rigidbody.velocity = Vector2.ClampMagnitude(coll.rigidbody.velocity, maxCrazyMag);
      AudioCenter.AudioSource.PlayOneShot(coneHitSound);
    }
  }
}
