/*
 * Plays a sound chosen by the tag of whatever the ball hits, and spawns an impact particle prefab
 * at each contact point. Walls and paddles use the shared effects source. Near-miss tags use the
 * cheers source at half volume and are skipped while that source is still playing, so cheers never
 * overlap. Particles spawn for every collision, whatever its tag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BallCollisionEvents : MonoBehaviour
{
    public AudioClip ballBounceSound;
    public AudioClip[] ballHitPuck;
    public AudioClip nearMissOpponent;
    public AudioClip nearMissPlayer;

    public float maxVelocity = 10.0f;

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Wall"))
        {
            AudioCenter.AudioSource.PlayOneShot(ballBounceSound);
        }
        else if (collision.gameObject.CompareTag("Player") || collision.gameObject.CompareTag("Opponent"))
        {
            // Only the first clip in ballHitPuck is played.
            AudioCenter.AudioSource.PlayOneShot(ballHitPuck[0]);
        }
        else if (collision.gameObject.CompareTag("NearMissOpponent"))
        {
            if (!AudioCenter.CheersSource.isPlaying)
                AudioCenter.CheersSource.PlayOneShot(nearMissOpponent, 0.5f);
        }
        else if (collision.gameObject.CompareTag("NearMissPlayer"))
        {
            if (!AudioCenter.CheersSource.isPlaying)
                AudioCenter.CheersSource.PlayOneShot(nearMissPlayer, 0.5f);
        }

        foreach (ContactPoint2D contact in collision.contacts)
        {
            // The prefab is loaded from Resources for each contact and placed at z = 1.
            GameObject hit = Instantiate(Resources.Load("Prefabs/ImpactParticles"), new Vector3(contact.point.x, contact.point.y, 1), Quaternion.identity) as GameObject;
			Rigidbody2D enemyUnit = collision.gameObject.GetComponent<Rigidbody2D>();
            // Example: the other body moving at 5 with a maxVelocity of 10 halves the prefab's
            // scale. Objects with no Rigidbody2D keep the prefab's own scale.
            if (enemyUnit != null)
                hit.transform.localScale *= enemyUnit.velocity.magnitude / maxVelocity;
        }
    }
}
