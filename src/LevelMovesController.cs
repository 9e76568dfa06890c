/*
 * Lets other code flash the moves counter through a static call: the most recently started
 * instance briefly tweens its text red and slightly larger, then back again.
 */
using UnityEngine;

public class LevelMovesController : MonoBehaviour {

	static LevelMovesController i;
	public GameObject movesText;

	void Start () {
		i = this;
	}

	public static void Flash(){
		if (i != null) {
			LeanTween.textColor (i.movesText.transform as RectTransform, new Color (1, 0, 0, 1), 0.3f).setLoopPingPong (1);
			LeanTween.scale (i.movesText.transform as RectTransform, new Vector3 (1.1f, 1.1f, 1), 0.3f).setLoopPingPong (1);
		}
	}
	
	void Update () {
		
	}
}
