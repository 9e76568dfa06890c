/*
 * Positions and scales a flower from its model. When randomPos is set, it picks x and y uniformly
 * within the given ranges and keeps z, then applies the scale property to x and y. Export writes
 * only the type and the local position.
 */
using System;
using UnityEngine;

public class FlowerObjectBuilder : LevelObjectBuilder
{
    public override void enhance(GameObject lvlObj, LevelObjectModel obj, LevelController ctrl)
    {
        try
        {
            bool randomPos = obj.GetBoolProp("randomPos");
            if (randomPos)
            {
                float xmin = obj.GetFloatProp("xMin");
                float xmax = obj.GetFloatProp("xMax");
                float ymin = obj.GetFloatProp("yMin");
                float ymax = obj.GetFloatProp("yMax");
                float x = UnityEngine.Random.Range(xmin, xmax);
                float y = UnityEngine.Random.Range(ymin, ymax);
                lvlObj.transform.position = new Vector3(x, y, lvlObj.transform.position.z);
            }

            // The scale is set directly instead of through Scale(), so the inherited scale field
            // is not touched, and a scale of 0 gives x and y a scale of 0.
            float scale = obj.GetFloatProp("scale");
            lvlObj.transform.localScale = new Vector3(scale, scale, 1);
        }
        catch (Exception)
        {
            // nothing
        }
    }

    public override LevelObjectModel exportModel(GameObject lvlObj)
    {
        LevelObjectModel model = new LevelObjectModel();
        model.objectType = "Flower";
        model.position = new PositionModel(lvlObj.transform.localPosition);
        
        return model;
    }
}
