/*
 * Each frame, sets the speed of a spin animation from the ball's speed and turns a separate ball
 * object to face its direction of travel. The last angle, speed and direction are exposed as
 * public fields. Example: a speed of 10 with maxVelocity 20 and factor 1.1 gives an animator speed
 * of 0.55.
 */
using UnityEngine;

public class BallSpin : MonoBehaviour {
	Rigidbody2D rb;
	public Animator spinAnim;
	public GameObject ball;
	public float movementAngle;
	public float magnitude;
	public Vector3 velocity; // normalized

	public float maxVelocity = 20.0f;
    public float spinSpeedFactor = 1.1f;
    public float minVelocityForSpin = 0.001f;

    // Use this for initialization
    void Start () {
		rb = GetComponent<Rigidbody2D> ();
	}
	
	// Update is called once per frame
	void Update () {
		float spin = rb.velocity.magnitude / maxVelocity;
        spinAnim.speed = spin * spinSpeedFactor;

		// Below this speed the rotation and the public fields keep their last values.
		if (rb.velocity.magnitude > minVelocityForSpin) {
			// The angle from straight up runs 0 to 180 and has no sign. Rightward motion negates
			// it, so a velocity of (1,0) gives -90 and (-1,0) gives 90.
			float angle = Vector2.Angle (new Vector2 (0.0f, 1.0f), rb.velocity.normalized);
            if (rb.velocity.normalized.x >= 0.0f)
            {
                angle *= -1.0f;
            }

            movementAngle = angle;
			magnitude = rb.velocity.magnitude;
			velocity = rb.velocity.normalized;
			ball.transform.eulerAngles = new Vector3 (0.0f, 0.0f, angle);
		}
	}
}
