/*
 * Extends the level-object builder with an onCollect callback that subclasses assign and invoke on
 * collection.
 */
using System;
using UnityEngine;

public class CollectibleObjectBuilder : LevelObjectBuilder
{
    public Action onCollect;
}
