/*
 * Shows a one-time yellow card hint: Start registers the instance and parks it off screen, and
 * Show marks the tutorial seen, saves locally, then slides the card in and back out.
 */
using UnityEngine;
using TMPro;

public class YellowCardPopupController : MonoBehaviour 
{
	public TextMeshPro text;
	public GameObject card;

	public static YellowCardPopupController i;

	void Start()
	{
		i = this;
		transform.position = new Vector3 (0f, 15f, 0f);

		try{
		text.text = Mgl.I18n.Instance.__("yellowCard");
		}catch(System.Exception) {}
	}

	public static void Show()
	{
		UserModel.i.gameState.seenYellowCardTut = true;
		UserModel.StoreLocal ();

		LeanTween.moveLocal (i.gameObject, Vector3.zero, 0.25f).setOnComplete(() => {
			LeanTween.moveLocal (i.gameObject, new Vector3(0f, -15f, 0f), 0.25f).setDelay(0.7f);
		});
	}
}
