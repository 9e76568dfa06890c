using UnityEngine;
using System.Collections;

public class RandomAnimLoop : MonoBehaviour
{

	public Animator anim;
	public float waitMinSecs = 1.2f;
	public float waitMaxSecs = 1.8f;

	void Start()
	{
		// Hidden until the first wait ends.
		anim.gameObject.SetActive(false);
		StartCoroutine(Switch());
	}

	IEnumerator Switch()
	{
		// Float Range includes both ends: 1.2 to 1.8 seconds by default.
		float remain = Random.Range(waitMinSecs, waitMaxSecs);
		yield return new WaitForSeconds(remain);
		// Restart animation
		// NOTE: cannot use anim.enabled = false; because it doesn't repaint mesh renderer
		anim.gameObject.SetActive(false);
		anim.gameObject.SetActive(true);
		// Each run starts the next, so this repeats until the object is disabled or destroyed.
		StartCoroutine(Switch());
	}

}
