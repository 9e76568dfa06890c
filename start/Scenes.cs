// The host's scene table: which of the game's scripts each scene creates (scenes are not files here).
// Add a scene with one more entry: a name and an action that creates its objects (Create(...) below).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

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
        ["Map"] = () =>
        {
            Create(typeof(MapController));
            Create(typeof(PopupsHost));
            Create(typeof(TransitionController));
            Transform viewport = new GameObject("MapViewport").transform;
            Transform content = new GameObject("MapContent").transform;
            content.SetParent(viewport, false);
            GameObject prev = null;
            for (int n = 1; n <= LevelsList.maxLevel; n++)
            {
                GameObject placer = new GameObject("Level" + n, typeof(MapLevelPlacer));
                placer.transform.SetParent(content, false);
                placer.GetComponent<MapLevelPlacer>().level = n;
                placer.GetComponent<MapLevelPlacer>().prevLevel = prev;
                prev = placer;
            }
            Create(typeof(TeamIndicController));
            GameObject pic = Create(typeof(ProfilePicController));
            pic.GetComponent<ProfilePicController>().fbImage = Child(pic, "fbImage", typeof(Button));
            Create(typeof(BuyChipsController));
            PowerMeter();
        },
    };

    // The lives meter, its cells laid out in a row.
    static void PowerMeter()
    {
        GameObject meter = Create(typeof(PowerMeterController));
        meter.GetComponent<PowerMeterController>().cells = Child(meter, "cells", typeof(HorizontalLayoutGroup)).transform;
    }

    // A child of a scene object, holding the given components.
    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        GameObject child = new GameObject(name, components);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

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
