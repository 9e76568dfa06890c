/*
 * Plays a sound when this object collides with a wall or with a player or opponent puck. It spawns
 * impact particles at every contact point.
 */
using UnityEngine;
using Slash.Unity.DataBind.Core.Presentation;
using Slash.Unity.DataBind.Core.Data;
using DG.Tweening;
using C = StringConstants;

public class PuckCollisionEvents : MonoBehaviour
{
	public AudioClip puckHitWall;
	public AudioClip[] puckHitPuck;

	public float maxVelocity = 10;

	void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.gameObject.tag == "Wall")
		{
			AudioCenter.AudioSource.PlayOneShot(puckHitWall);
		}
		else if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "Opponent")
		{
			AudioCenter.AudioSource.PlayOneShot(puckHitPuck[0]);
		}

		foreach (ContactPoint2D contact in collision.contacts)
		{
			// Create impact partical effect
			GameObject particle = Instantiate(Resources.Load("Prefabs/ImpactParticles"), new Vector3(contact.point.x, contact.point.y, 1), Quaternion.identity) as GameObject;
		
			Rigidbody2D rb = collision.gameObject.GetComponent<Rigidbody2D>();

			if (rb != null)
			{
				// Scales the particles by the other body's speed over `maxVelocity`, e.g. speed 5
				// with 10 gives half size.
				particle.transform.localScale = particle.transform.localScale * (rb.velocity.magnitude / maxVelocity);
			}

		}

	}
}
