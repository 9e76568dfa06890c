/*
 * Lets callers halt a unit by zeroing its 2D rigidbody's velocity and check whether it has come to
 * rest.
 */
using UnityEngine;

public class UnitController : MonoBehaviour {

    private Rigidbody2D rb;

    void Start() {
        rb = gameObject.GetComponent<Rigidbody2D>();
    }

    public void Stop() {
        if (rb != null) {
            rb.velocity = Vector3.zero;
        }
    }

    public bool IsStopped() {
        return rb == null || rb.IsSleeping();
    }
}
