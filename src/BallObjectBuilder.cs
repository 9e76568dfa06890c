/*
 * Configures a ball level object from its model and drives its optional patrol every frame.
 * enhance applies the scale, builds a Patrol through Patrol.DoPatrol (which starts the patrol at
 * level start when it has nodes) and registers the ball in the controller's lists. Collisions flag
 * the patrol as hit, and Update hands the patrol to Patrol.DoUpdate. exportModel writes the ball
 * back, including its patrol only when the patrol has nodes.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;
using System.Collections.Generic;

public class BallObjectBuilder : LevelObjectBuilder
{
    public Patrol patrol;

    public override void enhance(GameObject lvlObj, LevelObjectModel obj, LevelController ctrl)
    {
        // Any exception is swallowed, so the steps after the one that failed are left undone.
        try
        {
            Scale(obj.scale);

            UnitController u = lvlObj.GetComponent<UnitController>();
            var b = lvlObj.GetComponent<BallController>();
            patrol = Patrol.DoPatrol(lvlObj, obj, ctrl);
            // Only objects with a UnitController are registered; a patrolling ball is kept out of
            // unitObjs but is still added to ballObjs.
            if (u != null)
            {
                if (!Patrol.IsValid(patrol))
                {
                    ctrl.unitObjs.Add(u);
                }
                ctrl.ballObjs.Add(b);
            }
        }
        catch (Exception)
        {
            // nothing
        }
    }

    private void DoPatrol(GameObject lvlObj, LevelObjectModel obj, LevelController ctrl)
    {
        JObject json = obj.GetJObjectProp("patrol");
        if (json != null)
        {
            patrol = Utils.FromJson<Patrol>(json.ToString());
        } else
        {
            patrol = obj.GetObjectProp<Patrol>("patrol");
        }

        if (patrol != null && patrol.nodes != null && patrol.nodes.Length > 0)
        {
            ctrl.onLevelStart += () =>
            {
                patrol.StartPatroling(lvlObj);
            };
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (Patrol.IsValid(patrol))
        {
            patrol.WasHit = true;
        }
    }

    private void Update()
    {
        Patrol.DoUpdate(patrol, transform);
    }

    public override LevelObjectModel exportModel(GameObject lvlObj)
    {
        LevelObjectModel model = new LevelObjectModel();
        model.objectType = "Ball";
        model.position = new PositionModel(lvlObj.transform.localPosition);
        model.properties = new Dictionary<string, System.Object>();
        if (patrol != null && patrol.nodes != null && patrol.nodes.Length > 0)
        {
            model.properties = new Dictionary<string, System.Object>();
            model.properties.Add("patrol", patrol);
        }

        model.scale = scale;

        return model;
    }

    // DEBUG WIREFRAME
    void OnDrawGizmos()
    {
        Patrol.DrawLines(patrol, transform);
        Scale();
    }
}
