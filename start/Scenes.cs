// The host's scene table: which of the game's scripts each scene creates (scenes are not files here).
// Add a scene with one more entry: a name and an action that creates its objects (Create(...) below).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
    public static readonly Dictionary<string, Action> Table = new Dictionary<string, Action>
    {
        ["Splash"] = () =>
        {
            Create(typeof(SplashController));
            Create(typeof(TransitionController));
        },
        ["Login"] = () =>
        {
            Create(typeof(LoginController));
            Create(typeof(TransitionController));
        },
    };

    // Sets a scene up: its main camera, then the table's objects. False for a scene not in the table.
    public static bool Setup(string name)
    {
        if (!Table.TryGetValue(name, out Action create))
        {
            return false;
        }
        Create(typeof(Camera)).tag = "MainCamera";
        create();
        return true;
    }

    // A scene object named after its first script, holding the given scripts.
    public static GameObject Create(params Type[] scripts)
    {
        return new GameObject(scripts[0].Name, scripts);
    }
}
