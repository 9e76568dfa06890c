/*
 * Builds a cone level object that only needs scaling. enhance applies the model scale and swallows
 * failures, and exportModel writes the type, local position and scale back with no properties.
 */
using System;
using UnityEngine;

public class CrazyConeObjectBuilder : LevelObjectBuilder
{
    public override void enhance(GameObject lvlObj, LevelObjectModel obj, LevelController ctrl)
    {
        try
        {
            Scale(obj.scale);
        }
        catch (Exception)
        {
            // nothing
        }
    }
      
    public override LevelObjectModel exportModel(GameObject lvlObj)
    {
        LevelObjectModel model = new LevelObjectModel();
        model.objectType = "CrazyCone";
        model.position = new PositionModel(lvlObj.transform.localPosition);
        model.scale = scale;

        return model;
    }

    // DEBUG WIREFRAME
    void OnDrawGizmos()
    {
        Scale();
    }
}
