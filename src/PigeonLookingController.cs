/*
 * Swaps the image to a random frame from the pigeon sprite sheet every 2.5 to 5 seconds. Each
 * delayed call schedules the next, so the chain stops once the Image is missing or a swap throws.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PigeonLookingController : MonoBehaviour {

	private Sprite[] pigeon;
	private Image image;

	// Use this for initialization
	void Start () {
		pigeon = Resources.LoadAll<Sprite> ("Images/Map/PigeonAnimationSprite");
		image = GetComponent<Image> (); 

		AnimatePigeon ();
	}

	public LTDescr AnimatePigeon() {
		try {
			return LeanTween.delayedCall (UnityEngine.Random.Range (2.5f, 5f), () => {
				try {
					if (image != null) {
						// For example, 4 frames and a roll of 237 give index 1.
						int index = UnityEngine.Random.Range (0, 100 * pigeon.Length) % pigeon.Length;
						image.sprite = pigeon [index];
						AnimatePigeon ();
					}
				}
				catch (Exception e)
				{
					Debug.LogError (e);
				}
			});
		} catch (Exception) {
		}

		return LeanTween.delayedCall (0f, () => {});
	}

	// Update is called once per frame
	void Update () {
		
	}
}
