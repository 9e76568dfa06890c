/*
 * Sets up a referee piece that may patrol, counts as a unit when it does not, and hands out cards
 * when a player hits it fast enough. Cards alternate yellow then red, with a five-second cooldown.
 * Each card updates the card counts in the current level model, plays a whistle and a popup, and
 * goes to the card dock, after which the level controller is told. Every collision also marks the
 * patrol and fires the controller's referee-hit callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RefereeObjectBuilder : LevelObjectBuilder
{
    public Patrol patrol;
    /// <summary>
    /// The minimum speed of the hitting player's body for a card to be issued.
    /// </summary>
    float tolerance = 0.7f;
    DockController cardDock;
    float lastCard;
    GameObject lastYellow = null;
    LevelController ctrl;

    public AudioClip whistleSound;

    // Use this for initialization
    void Start()
    {
        try
        {
            // Starts 300 s in the past so the first hit is not held back by the five-second
            // cooldown.
            lastCard = Time.time - 300;
            cardDock = GameObject.Find("CardDock").GetComponent<DockController>();
        }
        catch (Exception e)
        {

        }
        finally
        {

        }
    }

    public override void enhance(GameObject lvlObj, LevelObjectModel obj, LevelController ctrl)
    {
        try
        {
            this.ctrl = ctrl;
            Scale(obj.scale);
            UnitController uc = lvlObj.GetComponent<UnitController>();
            BallController bc = lvlObj.GetComponent<BallController>();
			patrol = Patrol.DoPatrol(lvlObj, obj, ctrl);
            // Without a valid patrol the referee joins the unit list; whenever it has a
            // UnitController, its BallController goes into the ball list.
            if (uc != null)
			{
				if(!Patrol.IsValid(patrol))
					ctrl.unitObjs.Add(uc);
				ctrl.ballObjs.Add(bc);
			}
        }
        catch (Exception e)
        {

        }
        finally { }
    }

    void DoPatrol(GameObject lvlObj, LevelObjectModel obj, LevelController ctrl)
    {
        Newtonsoft.Json.Linq.JObject patrolJson = obj.GetJObjectProp("patrol");
        if (patrolJson != null)
            patrol = Utils.FromJson<Patrol>(patrolJson.ToString());
        else
            patrol = obj.GetObjectProp<Patrol>("patrol");
        if (patrol != null && patrol.nodes != null && patrol.nodes.Length > 0)
        {
            ctrl.onLevelStart += () =>
            {
                patrol.StartPatroling(lvlObj);
            };
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if(Patrol.IsValid(patrol))
            patrol.WasHit = true;
        
        if (coll.gameObject.CompareTag("Player"))
        {
            if (coll.rigidbody.velocity.magnitude > tolerance)
            {
                IssueCard();
            }
        }
        if (ctrl.onReferreHit != null) ctrl.onReferreHit();
    }

    void IssueCard()
    {
        // Cards must be more than 5 s apart; for example, a hit at 12 s after a card at 8 s is
        // ignored.
        if (Time.time - lastCard > 5)
        {
            lastCard = Time.time;
            GameObject card;
            string type = System.String.Empty;
            float zoff = 0f;
            AudioCenter.AudioSource.PlayOneShot(whistleSound, 3f);
            // Trace: the first card is yellow and yellowCards goes from 0 to 1; the next is red,
            // yellowCards goes back to 0 and redCards rises by one.
            if (CurrentLevelModel.i.yellowCards == 1)
            {
                type = "Red";
                CurrentLevelModel.i.yellowCards = 0;
                CurrentLevelModel.i.redCards++;
                zoff = 0.5f;
                RedCardPopupController.Show();
            }
            else
            {
                type = "Yellow";
                CurrentLevelModel.i.yellowCards = 1;
                zoff = 0f;
                YellowCardPopupController.Show();
            }

            card = Instantiate(Resources.Load<GameObject>("Prefabs/LevelObjects/" + type + "Card"), this.transform.position, Quaternion.identity);
            if (type == "Yellow")
                lastYellow = card;
            cardDock.AddItem(new DockItem(card, zoff), () =>
            {

                // Once the red card is docked yellowCards is 0, so the earlier yellow card is
                // hidden.
                if (lastYellow!=null && CurrentLevelModel.i.yellowCards == 0)
                    lastYellow.SetActive(false);
                // Called from the dock's callback, not when the card is created.
                ctrl.CardIssued();
            });
        }
    }

	void Update()
	{
        Patrol.DoUpdate(patrol, this.transform);
	}

    public override LevelObjectModel exportModel(GameObject lvlObj)
    {
        var model = new LevelObjectModel();
        model.objectType = "Referee";
        model.position = new PositionModel(lvlObj.transform.localPosition);
        model.properties = new Dictionary<string, object>();
		if(patrol != null && patrol.nodes != null && patrol.nodes.Length>0)
        {
            model.properties = new Dictionary<string, object>();
            model.properties.Add("patrol", patrol);
        }
        model.scale = scale;
        return model;
    }

    void OnDrawGizmos()
    {
        Patrol.DrawLines(patrol, this.transform);
        Scale();
    }
}
