/*
 * Turns a level object into a collectible chip stack that bobs in place, plays an exit animation
 * when a player or ball touches it, and then credits its chip value. enhance reads the chip count
 * and id and prepares the onCollect callback. OnTriggerEnter2D runs tweenOut and calls onCollect
 * when the returned tween completes. exportModel numbers coins through the static serialId, which
 * ResetForExport clears.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CollectibleCoinObjectBuilder : CollectibleObjectBuilder
{
    public int chips = 1;
    public GameObject shadow;
    public GameObject chip;
    private bool collided;
    public AudioClip collectSound;
    public int collectibleId;
    
    /// <summary>
    /// Shared by all coins and counts exports, so each exported coin gets the next id, starting at
    /// 1 after ResetForExport.
    /// </summary>
    public static int serialId = 0;

    public override void enhance(GameObject lvlObj, LevelObjectModel obj, LevelController ctrl)
    {
        try
        {
            Scale(obj.scale);

            chips = obj.GetIntProp("chips");
            // A chips value of 0 becomes 1; any other value, including a negative one, is kept.
            if (chips == 0)
            {
                chips = 1;
            }
            collectibleId = obj.GetIntProp("collectibleId");
            
            onCollect = () =>
            {
                UserModel.i.gameState.chips += chips;
                CurrentLevelModel.i.CollectChips(chips);
                UserCtxHolder.Rebind();

                // An id of -1 or lower, or test mode, skips reporting the pickup, while the local
                // chip totals are still updated.
                if (collectibleId > -1 && !GlobalConfig.testMode)
                {
                    GameConnect.CollectItem(new CollectibleModel("CollectibleCoin", collectibleId));
                }

                Coola.TrackEvent(new CollectedChipsEvent(chips));
            };
        }
        catch (Exception)
        {
            // nothing
        }
    }

    void Start()
    {
        Bounce();
    }

    void Bounce()
    {
        // The chip rises 0.2 units and returns while the shadow shrinks to 70 % and returns, each
        // leg taking 1 s, looping until tweenOut cancels them.
        LeanTween.move(chip, chip.transform.position + new Vector3(0f, 0.2f, 0f), 1f).setEase(LeanTweenType.easeInOutQuad).setLoopPingPong();
        LeanTween.scale(shadow, shadow.transform.localScale * 0.7f, 1f).setEase(LeanTweenType.easeInOutCubic).setLoopPingPong();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        try
        {
	        if (other.CompareTag("Player") || other.CompareTag("Ball"))
	        {
	            // The collided flag makes the pickup run once, even if several colliders enter
	            // before the object is deactivated.
	            if (!collided)
	            {
	                collided = true;
	                tweenOut().setOnComplete(() =>
	                {
	                    // Deactivation and onCollect happen 2.5 s after contact, when the returned
	                    // delayed call completes.
	                    gameObject.SetActive(false);
	                    if (onCollect != null)
	                    {
	                        onCollect();
	                    }
	                });
	            }
	        }
        }
        catch (Exception ex)
        {
            // Failures are reported as a client error event instead of propagating.
            Coola.TrackEvent(new ErrorEvent(ErrorType.client_error, "CollectibleCoin-TriggerEnter", ex, new Hashtable()));
        }
    }

    /// <summary>
    /// Cancels the idle bounce before the exit tweens; the 2.5 s delayed call destroys the object
    /// after the 0.5 + 1 s chip motion. The call returned at the same time is the caller's to
    /// complete, so its handler does not replace the destroy.
    /// </summary>
    LTDescr tweenOut()
    {
        AudioCenter.AudioSource.PlayOneShot(collectSound);
        LeanTween.cancel(chip);
        LeanTween.cancel(shadow);

        LeanTween.move(chip, chip.transform.position + new Vector3(0f, 0.6f, 0f), 0.5f).setEase(LeanTweenType.easeInBounce).setOnComplete(() =>
        {
            LeanTween.move(chip, chip.transform.position + new Vector3(0f, -20f, 0f), 1f).setEase(LeanTweenType.easeInQuad);
        });

        LeanTween.scale(shadow, shadow.transform.localScale * 0.7f, 0.5f).setEase(LeanTweenType.easeInBounce).setOnComplete(() =>
        {
            LeanTween.scale(shadow, Vector3.zero, 0.2f).setEase(LeanTweenType.easeInQuad);
        });

        LeanTween.delayedCall(2.5f, () =>
        {
            LeanTween.cancel(gameObject);
            Destroy(gameObject);
        });
        return LeanTween.delayedCall(2.5f, () => { });
    }
    
    public static void ResetForExport()
    {
        // Call this before exporting a level so that coin ids restart from 1.
        serialId = 0;
    }
    
    public override LevelObjectModel exportModel(GameObject lvlObj)
    {
        LevelObjectModel model = new LevelObjectModel();
        model.objectType = "CollectibleCoin";
        model.position = new PositionModel(lvlObj.transform.localPosition);
        model.properties = new Dictionary<string, System.Object>();
        // Example: after ResetForExport, three exported coins receive ids 1, 2 and 3 in export
        // order.
        serialId++;
        model.properties.Add("collectibleId", serialId);
        model.properties.Add("chips", chips);
        model.scale = scale;

        return model;
    }

    void OnDrawGizmos()
    {
        Scale();
    }
}
