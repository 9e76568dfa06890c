/*
 * Shrinks an Image's fill as idle time grows; with a limit of 10 s and 4 s idle, the fill is 60%
 * of its starting value.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelShotTimeController : MonoBehaviour {

	public static float time = 0;
	Image image;
	float baseFill;
	public static float idleTime;
	void Start () {
		image = gameObject.GetComponent<Image> ();		
		baseFill = image.fillAmount;
	}	
	void Update () {
		image.fillAmount = baseFill * ((time-idleTime) / time);
	}
}
