// Stand-in for LeanTween's LLOptions (not available here): options of a LeanLoader.load call.
using System;
using UnityEngine;

public class LLOptions
{
    internal Action<Texture2D> onLoad;

    public LLOptions setUseCache(bool useCache)
    {
        return this;
    }

    public LLOptions setOnLoad(Action<Texture2D> onLoad)
    {
        this.onLoad = onLoad;
        return this;
    }
}
