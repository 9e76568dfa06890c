using UnityEngine;

public class BallInNet : MonoBehaviour 
{
	private Friction2D friction;
	private float originalFriction;
	private Rigidbody2D rb;
    private bool inNet;

    public float inNetFriction = 0.03f;

	void Start() {
		friction = GetComponent<Friction2D>();
		originalFriction = friction.friction;
		rb = GetComponent<Rigidbody2D>();
	}

	public void InNet() {
		// Halves the speed and lowers the friction; both revert once the body sleeps.
		inNet = true;
		rb.velocity *= 0.5f;
		friction.friction = inNetFriction;
	}
	/// <summary>
	/// Unity also calls Reset in the editor, where friction is unassigned and so left alone.
	/// </summary>
	void Reset() {
		inNet = false;
		if (friction != null) {
			friction.friction = originalFriction;
		}
	}

    void Update() {
        if(inNet) {
            if(rb.IsSleeping()) {
                Reset();
            }
        }
    }
}
