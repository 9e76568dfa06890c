/*
 * Base for level object builders: subclasses override enhance to configure an object from its
 * model and exportModel to write it back, and they share Scale.
 */
using UnityEngine;

public class LevelObjectBuilder : MonoBehaviour
{
    public float scale = 0f;

    public void Scale()
    {
        Scale(0f);
    }

    /// <summary>
    /// A 0 argument means the global unit scale, and only the first non-zero value is stored: after
    /// Scale(2), a call to Scale(3) still leaves scale at 2.
    /// </summary>
    public void Scale(float newScale)
    {
        if (newScale == 0f)
        {
            newScale = GlobalConfig.unitScaleFactor;
        }
        if (scale == 0f)
        {
            scale = newScale;
        }
        gameObject.transform.localScale = Vector3.one * scale;
    }

    public virtual void enhance(GameObject lvlObj, LevelObjectModel obj, LevelController ctrl)
    {
        
    }

    public virtual LevelObjectModel exportModel(GameObject lvlObj)
    {
        return new LevelObjectModel();
    }
}
