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
            // First, so its Start has set up its promises before SplashController's Start shows it.
            Create(typeof(TransitionController));
            Create(typeof(SplashController));
        },
        ["DevStart"] = () =>
        {
            Create(typeof(DevStartController));
        },
        ["Test"] = () =>
        {
            // As played from the editor: the game state comes from a guest login made on the first frame.
            Create(typeof(TestController));
            Create(typeof(PopupsHost));
            LeanTween.delayedCall(0f, () => UserConnect.LoginGuest().Done(user => State.i.InitGame(user)));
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
            // Levels stand 200 apart up a map taller than its 600-high viewport, so scrolling to a level moves the map.
            ((RectTransform)viewport).sizeDelta = new Vector2(100, 600);
            ((RectTransform)content).sizeDelta = new Vector2(100, 200 * (LevelsList.maxLevel + 1));
            GameObject prev = null;
            for (int n = 1; n <= LevelsList.maxLevel; n++)
            {
                GameObject placer = new GameObject("Level" + n, typeof(MapLevelPlacer));
                placer.transform.SetParent(content, false);
                placer.transform.localPosition = new Vector3(0, 200 * n, 0);
                placer.GetComponent<MapLevelPlacer>().level = n;
                placer.GetComponent<MapLevelPlacer>().prevLevel = prev;
                prev = placer;
            }
            GameObject team = Create(typeof(TeamIndicController));
            team.GetComponent<TeamIndicController>().button = Child(team, "teamButton", typeof(Button)).GetComponent<Button>();
            GameObject pic = Create(typeof(ProfilePicController));
            pic.GetComponent<ProfilePicController>().fbImage = Child(pic, "fbImage", typeof(Button));
            pic.GetComponent<ProfilePicController>().profileImage = Child(pic, "profileImage", typeof(Image));
            Create(typeof(BuyChipsController));
            PowerMeter();
        },
        ["Level"] = () =>
        {
            Create(typeof(LevelController), typeof(ProxyDragAndShoot));
            Create(typeof(PopupsHost));
            Create(typeof(TransitionController));
            foreach (string dock in new[] { "BallDock", "CardDock" })
            {
                new GameObject(dock, typeof(DockController), typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().size = new Vector2(4f, 1f);
            }
            new GameObject("OpponentGoal", typeof(GoalController), typeof(BoxCollider2D)).GetComponent<GoalController>().isOpponentGoal = true;
            new GameObject("OwnGoal", typeof(GoalController), typeof(BoxCollider2D));
            Create(typeof(TimeBannerPopupController));
            GameObject goal = Create(typeof(GoalPopupController));
            goal.GetComponent<GoalPopupController>().playerImage = Child(goal, "playerImage", typeof(SpriteRenderer));
            Create(typeof(YellowCardPopupController));
            Create(typeof(RedCardPopupController));
            Create(typeof(TeamIndicController));
            GameObject moves = Create(typeof(LevelMovesController), typeof(CurrentLevelCtxHolder));
            moves.GetComponent<LevelMovesController>().movesText = Bound(moves, "movesLeft", "Model.movesLeft");
            GameObject timer = Create(typeof(LevelTimerController), typeof(CurrentLevelCtxHolder));
            timer.GetComponent<LevelTimerController>().time = Bound(timer, "timeLeft", "Model.timeLeftFmt");
            Create(typeof(LevelShotTimeController), typeof(Image));
            PowerMeter();
            GameObject settings = Create(typeof(SettingsMenuController), typeof(StateCtxHolder));
            settings.GetComponent<SettingsMenuController>().mute = Child(settings, "mute", typeof(Button));
            Bound(settings.GetComponent<SettingsMenuController>().mute, "on", "SfxOn");
            GameObject roster = Create(typeof(RosterController));
            roster.GetComponent<RosterController>().content = Child(roster, "content", typeof(VerticalLayoutGroup));
        },
        ["DevLevel"] = () =>
        {
            // The "Level" scene as the level editor plays it: level 1 from Levels/dev/level1.json, else Levels/A/level1.json.
            Table["Level"]();
            LevelController level = UnityEngine.Object.FindObjectOfType<LevelController>();
            level.isDevLevel = true;
            level.loadFromFolder = "dev";
            level.levelDefinition = new LevelModel { number = 1 };
            LeanTween.delayedCall(0f, level.LoadLevelFromFile);
        },
    };

    // A text showing a value of its holder's context.
    static GameObject Bound(GameObject parent, string name, string path)
    {
        GameObject text = Child(parent, name, typeof(Text));
        text.AddComponent<Slash.Unity.DataBind.UI.Unity.Setters.TextTextI18nSetter>().Data.Path = path;
        return text;
    }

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
