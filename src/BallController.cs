/*
 * Parks a scored ball in the dock. Start caches its colliders, its rigidbody and the
 * DockController on the object named BallDock. Scored marks the ball at once, then after one
 * second stops it, disables every collider and adds it to the dock.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallController : MonoBehaviour
{
    Collider2D[] colls;
    Rigidbody2D rb;
    DockController ballDock;
    public bool scored = false;

    // Start is called before the first frame update
    void Start()
    {
        try
        {
            colls = gameObject.GetComponents<Collider2D>();
            rb = gameObject.GetComponent<Rigidbody2D>();
            ballDock = GameObject.Find("BallDock").GetComponent<DockController>();
        }
        catch (System.Exception)
        {
        }
    }

    public void Scored()
    {
        try
        {
            scored = true;
            LeanTween.delayedCall(1f, () =>
            {
                rb.velocity = Vector2.zero;
                foreach (Collider2D x in colls)
                    x.enabled = false;
                // Item size is 1.5 times the first collider's circle radius.
                ballDock.AddItem(new DockItem(gameObject, (colls[0] as CircleCollider2D).radius * 1.5f));
            });
        }
        catch (System.Exception)
        {
        }
    }
}
