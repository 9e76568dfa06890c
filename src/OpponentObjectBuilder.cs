/*
 * Sets up an opponent piece: it scales it, builds its patrol from the level data and picks the top
 * sprite by whether the patrol is active. An opponent with a valid patrol is left out of the
 * controller's unit list. Each frame, Update advances the patrol and swaps the sprite only when
 * the patrol's active state flips. A collision marks the patrol as hit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OpponentObjectBuilder : LevelObjectBuilder
{
	public SpriteRenderer topDisk;

    public Patrol patrol;

	/// <summary>
	/// Holds the last patrol state applied to the top sprite, so the sprite is reloaded only when
	/// that state changes.
	/// </summary>
	bool isPatrolActive = false;
    public override void enhance(GameObject lvlObj, LevelObjectModel obj, LevelController ctrl)
    {
        try
        {
            Scale(obj.scale);
			patrol = Patrol.DoPatrol(lvlObj, obj, ctrl);
			var tempObj = lvlObj.GetComponent<UnitController>();
            // Only a non-patrolling opponent joins the unit list, and only if it has a
            // UnitController.
            if (tempObj != null && !Patrol.IsValid(patrol))
				ctrl.unitObjs.Add(tempObj);
			if (Patrol.IsValid(patrol))
			{
				isPatrolActive = true;
				ChangeTop();
			}
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
        finally { }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (Patrol.IsValid(patrol))
            patrol.WasHit = true;
    }

    void Update()
    {
        Patrol.DoUpdate(patrol, this.transform);
        if (Patrol.IsValid(patrol) && isPatrolActive != patrol.IsActive)
        {
            isPatrolActive = patrol.IsActive;
            ChangeTop();
        }
    }

    public override LevelObjectModel exportModel(GameObject lvlObj)
    {
        var model = new LevelObjectModel();
        model.objectType = "Opponent";
        model.position = new PositionModel(lvlObj.transform.localPosition);
        model.properties = new Dictionary<string, object>();
        // A patrol is exported only if it has at least one node.
        if (patrol != null && patrol.nodes != null && patrol.nodes.Length > 0)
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
    }

	void ChangeTop()
	{
		if(isPatrolActive)
        	topDisk.sprite = Resources.Load<Sprite>("Team/OpponentTopPatrol");
		else
			topDisk.sprite = Resources.Load<Sprite>("Team/OpponentTop");
	}
}
