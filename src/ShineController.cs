/*
 * Rotates its object continuously and pulses its colour alpha between transparent and opaque using
 * LeanTween.
 */
using System;
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.UI;

public class ShineController : MonoBehaviour
{

	private static Color lit = new Color(1f, 1f, 1f, 1f);

	private static Color dark = new Color(1f, 1f, 1f, 0f);

	public bool autoStart = false;

	public float rotateSpeed = -200f;

	// Use this for initialization
	void Start()
	{
		// Starts transparent, then begins pulsing only when `autoStart` is set.
		ShineOff().setOnComplete(() =>
		{
			if (autoStart)
			{
				ShineOn();
			}
		});
	}

	void Update()
	{
		// Turns at `rotateSpeed` degrees per second about Z, independent of frame rate.
		gameObject.transform.Rotate( new Vector3( 0, 0, rotateSpeed * Time.deltaTime ) );
	}

	public LTDescr ShineOn()
	{
		try
		{
			// Fades in over a random 0.5–2 s after a random delay, ping-pongs back once, then
			// restarts with new random times.
			return LeanTween.color(transform as RectTransform, lit, UnityEngine.Random.Range(0.5f,2f))
				  .setDelay(UnityEngine.Random.Range(0.5f,2f))
				  .setLoopPingPong(1)
				  .setEase(LeanTweenType.easeSpring)
				  .setOnComplete(() =>
				  {
					try
					{
						ShineOn();
					}
					catch (System.Exception)
					{

					}
				  })
				;


		}
		catch (System.Exception)
		{

		}

		// If building the tween threw, an empty zero-delay call is returned so callers still get a
		// descriptor.
		return LeanTween.delayedCall(0f, () =>
		{

		} );
	}

	public LTDescr ShineOff()
	{
		// Cancelling first stops any running pulse loop before the instant fade to transparent.
		LeanTween.cancel(gameObject);
		return LeanTween.color(transform as RectTransform, dark, 0);
	}
}
