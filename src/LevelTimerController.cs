/*
 * Flashes the timer text red while the static timeLeft is within the last ten seconds, keeps it
 * red at zero, and turns it white again above ten. Flash loops until StopFlash cancels every tween
 * on the text object.
 */
using UnityEngine;

public class LevelTimerController : MonoBehaviour {

	public static float timeLeft = 100;
	public GameObject time;
	bool flashing, red;

	public void Flash(){
		flashing = true;
		LeanTween.textColor (time.transform as RectTransform, new Color (1, 0, 0, 1), 0.5f).setLoopPingPong ();
	}
	public void StopFlash(bool stayRed){
		flashing = false;
		LeanTween.cancel (time);
		if (stayRed) {
			red = true;
			LeanTween.textColor (
				time.transform as RectTransform, new Color (1, 0, 0, 1), 0.5f);
		} else {
			red = false;
			LeanTween.textColor (
				time.transform as RectTransform, new Color (1, 1, 1, 1), 0.5f);
		}
	}

	void Update () {
		if (timeLeft <= 10 && timeLeft > 0) {
			if (!flashing) {
				Flash ();
			}
		} else if (timeLeft == 0) {
			if (flashing) {
				StopFlash (true);
			}
		} else {
			if (red || flashing) {
				StopFlash (false);
			}
		}
	}
}
