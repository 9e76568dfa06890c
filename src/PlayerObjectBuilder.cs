/*
 * Sets up a player piece from level data: its scale, shooting stats, the player record for the
 * stored id, the shirt-number sprite and the tutorial flag. It then registers the piece with the
 * level controller as a unit and as a shootable player. Each helper catches its own exceptions, so
 * a failure in one still lets the others run. Collisions with the ball are recorded as play
 * events, and only the player id is exported.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerObjectBuilder : LevelObjectBuilder
{
	public SpriteRenderer shirtNumber;
	Color teamColor;

	public int playerId; //objects property
	public PlayerModel player;

    public GameObject playerPreview;
    GameObject playerPreviewImg;
    public override void enhance(GameObject lvlObj, LevelObjectModel obj, LevelController ctrl)
    {
        try
        {
			// This is read first because TopDiskNumber tints the number sprite with it.
			teamColor = GlobalConfig.teamProps.puckNumberColor.color();
            Scale(obj.scale);
            DragAndShoot(lvlObj, obj, ctrl);
            TopDiskNumber(lvlObj, obj, ctrl);
			HasTutorial(lvlObj, obj);
            var tempObj = lvlObj.GetComponent<UnitController>();
            // Both lists are filled only when the object has a UnitController.
            if (tempObj != null)
			{
                ctrl.unitObjs.Add(tempObj);
				ctrl.players.Add(lvlObj.GetComponent<DragAndShoot>());
			
            }
        }
        catch (Exception e)
        {

        }
        finally { }
    }

    /// <summary>
    /// Waits 0.7 s, fades the preview and its image in over 0.7 s, waits another 0.7 s and fades
    /// them out over 0.7 s, about 2.8 s in all, and then hides the preview.
    /// </summary>
    void ShowPreview()
    {
        playerPreview.SetActive(true);
        playerPreviewImg = playerPreview.transform.GetChild(0).gameObject;
        new SpriteLoader(player.image, (spr) =>
        {
            playerPreviewImg.GetComponent<SpriteRenderer>().sprite = spr;
            LeanTween.alpha(playerPreviewImg, 1f, 0.7f).setDelay(0.7f).setOnComplete(() =>
            {
                LeanTween.alpha(playerPreviewImg, 0f, 0.7f).setDelay(0.7f).setOnComplete(() =>
                {
                });
            });
            LeanTween.alpha(playerPreview, 1f, 0.7f).setDelay(0.7f).setOnComplete(() => {
                LeanTween.alpha(playerPreview, 0f, 0.7f).setDelay(0.7f).setOnComplete(() =>
                {
                    playerPreview.SetActive(false);
                });
            });
        });
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.CompareTag("Ball"))
        {
            // Records the hit with the current time and this player's record.
            LevelController.playEvents.Add(new PlayerHitBallPlayEvent(Time.time, player));
			Debug.Log("Player " + playerId + " hit ball");
		}
    }

    void DragAndShoot(GameObject lvlObj, LevelObjectModel obj, LevelController ctrl)
    {
        try
        {
            int power = obj.GetIntProp("playerPower");
            int speed = obj.GetIntProp("playerSpeed");
            int accuracy = obj.GetIntProp("playerAccuracy");
			// The playerId set here is the value exportModel writes back.
			playerId = obj.GetIntProp("playerId");
            DragAndShoot dragAndShoot = lvlObj.GetComponent<DragAndShoot>();
            if (dragAndShoot != null)
				dragAndShoot.shootAction += ctrl.Shoot;
            // A stat of 0 is raised to 1.
            if (power == 0) power = 1;
            if (speed == 0) speed = 1;
			if (accuracy == 0) accuracy = 1;
            dragAndShoot.playerPower = power;
            dragAndShoot.playerAccuracy = accuracy;
			// The player record is looked up by id and also added to the roster list.
			player = TeamPopupController.players[playerId];
			RosterList.i.players.Add(player);
			dragAndShoot.player = player;
        }
        catch (Exception e)
        {

        }
        finally { }
    }

    void TopDiskNumber(GameObject lvlObj, LevelObjectModel obj, LevelController ctrl)
    {
        try
        {
			int number = obj.GetIntProp("shirtNumber");
			// Dev levels get a random number from 1 to 19, because the integer Range excludes its
			// upper bound.
			if(ctrl.isDevLevel)
				number = UnityEngine.Random.Range(1, 20);
            // The number picks an asset by its position in the loaded Numbers folder; a number of
            // 0 or less leaves the sprite unchanged.
            if (number > 0)
            {
                UnityEngine.Object[] psprites = Resources.LoadAll("Images/Numbers");
                shirtNumber.sprite = (Sprite)psprites[number];
				shirtNumber.color = teamColor;
            }
        }
        catch (Exception e)
        {

        }
        finally { }
    }

	void HasTutorial(GameObject lvlObj, LevelObjectModel obj)
	{
		try
		{
			var hasTutorial = obj.GetBoolProp("hasTutorial");
            DragAndShoot dragAndShoot = lvlObj.GetComponent<DragAndShoot>();
			if(dragAndShoot != null)
				dragAndShoot.hasTutorial = hasTutorial;
		}
        catch (Exception e)
        {

        }
        finally { }
	}
    public override LevelObjectModel exportModel(GameObject lvlObj)
    {
        var model = new LevelObjectModel();
        model.objectType = "Player";
        model.position = new PositionModel(lvlObj.transform.localPosition);
        model.properties = new Dictionary<string, object>();
        model.properties.Add("playerId", playerId);
        model.scale = scale;
        return model;
    }

    void OnDrawGizmos()
    {
        Scale();
    }
}
