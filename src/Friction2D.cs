/*
 * Slows a Rigidbody2D every frame and snaps it to rest below minVelocity.
 */
using UnityEngine;

public class Friction2D : MonoBehaviour
{
    public float friction = 0.97f;
    public float minVelocity = 0.1f;
    private Rigidbody2D rb;
    
    void Start ()
    {
        rb = GetComponent<Rigidbody2D>();
    }
	
	void Update ()
	{
	    if (rb.velocity != Vector2.zero)
	    {
            // With the default friction the factor is 1 − 1.2933 × deltaTime; at 60 fps that is
            // about 0.978 per frame, a loss of roughly 2 % of speed each frame.
            rb.velocity *= 1f - friction * 1.333333f * Time.deltaTime;
	    }

        if (rb.velocity.magnitude < minVelocity)
        {
            rb.velocity = Vector2.zero;
        }
    }

}
