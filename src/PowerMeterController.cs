/*
 * Draws the lives meter as a row of cells. Once State is ready, it registers itself on UserModel,
 * builds one cell per max life and fills the first currentLives of them. The opacity of powerOn
 * tracks the fraction of lives left. SetPowerCells resyncs with UserModel, pulsing the circle when
 * the count changed. The static currentLives holds the last count drawn and feeds PowerAlpha.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using com.melremex.helpers;
using Mgl;
using UnityEngine.UI;

public class PowerMeterController : MonoBehaviour 
{
	public Transform cells;
	public GameObject powerCircle;
	public GameObject powerOn;
	string prefab;


	static public int currentLives;
	// Use this for initialization
	void Start () 
	{
		State.isReadyPromise.Done((r) => {

			UserModel.powerMeter = this;

		    // More than 6 max lives switches to the thin cell prefab.
		    var thin = UserModel.i.gameState.maxLives <= 6 ? string.Empty : "Thin";
		    prefab = "Prefabs/LivesPowerCell" + thin;

		    var sep = cells.GetComponent<HorizontalLayoutGroup>();
		    // Spacing is the row width divided by max lives; for example, 600 wide with 5 lives
		    // gives 120.
		    sep.spacing = (cells.transform as RectTransform).sizeDelta.x / UserModel.i.gameState.maxLives * 1f;
			CreateEmptyCells(UserModel.i.gameState.maxLives);
			RefreshCells(UserModel.i.gameState.currentLives, UserModel.i.gameState.maxLives);
			currentLives = UserModel.i.gameState.currentLives;
			// RefreshCells above used the old static count, so the opacity is redone after
			// currentLives is updated.
			PowerAlpha();
		});
	}

	void CreateEmptyCells(int createCells)
	{
		for (int i = 0; i < createCells; i ++) 
		{
			GameObject prefabObj = Instantiate (Resources.Load<GameObject>(prefab), Vector3.zero, Quaternion.identity);
			var fillPiece = prefabObj.transform.GetChild(0).gameObject;
			prefabObj.transform.SetParent (cells, false);
		}
	}

	void RefreshCells(int onCells, int totalCells)
	{
		for(var i = 0; i < totalCells; i ++)
		{
			var piece = cells.transform.GetChild(i).gameObject;
			var fillPiece = piece.transform.GetChild(0).gameObject;
			
			// Cells before onCells fade to opaque and the rest to transparent over 0.5 seconds;
			// for example, 3 of 5 fills indices 0 to 2.
			if (i < onCells) 
			{
				LeanTween.color(fillPiece.transform as RectTransform, new Color(1f, 1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(()=>{

				});

			}
			else
			{
				LeanTween.color(fillPiece.transform as RectTransform, new Color(1f, 1f, 1f, 0f), 0.5f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(()=>{

				});
			}
		}

		PowerAlpha();
	}

	void Throbe()
	{
		// Scales to 1.5 and back once, taking 0.2 seconds each way.
		LeanTween.scale (powerCircle, new Vector3 (1.5f, 1.5f, 1f), 0.2f).setLoopPingPong (1).setEase (LeanTweenType.easeInOutQuad);
	}

	void PowerAlpha()
	{
		// Opacity runs from 0.35 at no lives to 1 at full; 2 of 5 gives 0.35 + 0.65 × 0.4 = 0.61.
		LeanTween.color(powerOn.transform as RectTransform, new Color(1f, 1f, 1f, .35f + 0.65f * ((float)currentLives / (float)UserModel.i.gameState.maxLives)), 0.5f).setEase(LeanTweenType.easeInOutCubic);
	}

	void AddCell()
	{
		// Uses the cell at currentLives - 1, so currentLives must lie between 1 and the cell
		// count.
		var piece = cells.transform.GetChild(currentLives - 1).gameObject;
		var fillPiece = piece.transform.GetChild(0).gameObject;
		
		LeanTween.color(fillPiece.transform as RectTransform, new Color(1f, 1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(()=>{
		});
		PowerAlpha();
	}

	void RemoveCell()
	{
		var piece = cells.transform.GetChild(currentLives - 1).gameObject;
		var fillPiece = piece.transform.GetChild(0).gameObject;
		
		LeanTween.color(fillPiece.transform as RectTransform, new Color(1f, 1f, 1f, 0f), 0.5f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(()=>{
		});
		PowerAlpha();
	}

	public void SetPowerCells()
	{
		if (currentLives != UserModel.i.gameState.currentLives) {
			Throbe ();
		}
		currentLives = UserModel.i.gameState.currentLives;
		RefreshCells(UserModel.i.gameState.currentLives, UserModel.i.gameState.maxLives);
	}
}
