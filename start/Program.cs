// The host: loads the "Splash" scene (or the one named on the command line), runs the engine stand-in's frame loop in
// real time (~60 fps) and acts on commands read from standard input, on the loop thread, between frames:
// click NAME | drag X1 Y1 X2 Y2 | trigger NAME OTHER | collide NAME OTHER | send NAME METHOD [ARG] | wait SECONDS |
// show | quit. The end of standard input acts as quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    const double FrameSeconds = 1.0 / 60.0;
    static readonly Queue<Action> steps = new Queue<Action>();
    static float waitUntil;

    public static int Main(string[] args)
    {
        var lines = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.CompleteAdding();
        });
        reader.IsBackground = true;
        reader.Start();

        Engine.SceneSetup = Scenes.Setup;
        Engine.LoadScene(args.Length > 0 ? args[0] : "Splash");
        var clock = System.Diagnostics.Stopwatch.StartNew();
        double last = 0;
        while (!Engine.QuitRequested)
        {
            if (Time.time >= waitUntil && steps.Count == 0)
            {
                if (lines.TryTake(out string line))
                {
                    Command(line.Trim());
                    continue;
                }
                if (lines.IsCompleted)
                {
                    Application.Quit();
                    break;
                }
            }
            if (steps.Count > 0)
            {
                Guard(steps.Dequeue());
            }
            double now = clock.Elapsed.TotalSeconds;
            if (now - last < FrameSeconds)
            {
                Thread.Sleep(TimeSpan.FromSeconds(FrameSeconds - (now - last)));
                now = clock.Elapsed.TotalSeconds;
            }
            Engine.Frame((float)Math.Min(now - last, 1.0 / 3.0));
            last = now;
        }
        Console.Out.Flush();
        return 0;
    }

    static void Command(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
        {
            return;
        }
        try
        {
            switch (w[0])
            {
                case "click" when w.Length == 2:
                    Click(w[1]);
                    break;
                case "drag" when w.Length == 5:
                    Drag(Num(w[1]), Num(w[2]), Num(w[3]), Num(w[4]));
                    break;
                case "trigger" when w.Length == 3:
                    Pair(w[1], w[2], (a, b) => Engine.Trigger(a, b));
                    break;
                case "collide" when w.Length == 3:
                    Pair(w[1], w[2], (a, b) =>
                    {
                        Engine.Collide(a, b, "OnCollisionEnter2D");
                        steps.Enqueue(() => Engine.Collide(a, b, "OnCollisionExit2D"));
                    });
                    break;
                case "send" when w.Length >= 3:
                    GameObject target = Find(w[1]);
                    if (target != null)
                    {
                        string arg = string.Join(" ", w.Skip(3));
                        target.SendMessage(w[2], w.Length > 3 ? arg : null, SendMessageOptions.RequireReceiver);
                    }
                    break;
                case "wait" when w.Length == 2:
                    waitUntil = Time.time + Num(w[1]);
                    break;
                case "show" when w.Length == 1:
                    Show();
                    break;
                case "quit" when w.Length == 1:
                    Application.Quit();
                    break;
                default:
                    Say("unknown command: " + line);
                    break;
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    static float Num(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static void Say(string text)
    {
        Console.Out.WriteLine("[HOST] " + text);
    }

    static void Guard(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    // The active object with that name (or ending with that "a/b" path); the newest when several match.
    static GameObject Find(string name)
    {
        GameObject found = Engine.Objects.LastOrDefault(go => go.activeInHierarchy
            && (go.name == name || ("/" + PathOf(go.transform)).EndsWith("/" + name, StringComparison.Ordinal)));
        if (found == null)
        {
            Say("no active object named '" + name + "'");
        }
        return found;
    }

    static void Click(string name)
    {
        GameObject go = Find(name);
        if (go == null)
        {
            return;
        }
        Button button = go.GetComponent<Button>();
        if (button != null && button.enabled && button.interactable)
        {
            button.onClick.Invoke();
            return;
        }
        // Like a pointer event, a click on an object reaches the handlers on it or, failing those, on what it holds.
        IPointerClickHandler[] handlers = go.GetComponents<IPointerClickHandler>();
        if (handlers.Length == 0)
        {
            handlers = go.GetComponentsInChildren<IPointerClickHandler>().Take(1).ToArray();
        }
        foreach (IPointerClickHandler h in handlers)
        {
            Guard(() => h.OnPointerClick(new PointerEventData()));
        }
        if (handlers.Length == 0)
        {
            Say("'" + name + "' can't be clicked" + (button != null ? " (button not interactable)" : ""));
        }
    }

    // A one-finger touch (also the mouse button): Began, Moved over a few frames, Ended.
    static void Drag(float x1, float y1, float x2, float y2)
    {
        const int moves = 4;
        steps.Enqueue(() => Engine.SetPointer(TouchPhase.Began, x1, y1));
        for (int i = 1; i <= moves; i++)
        {
            float t = i / (float)(moves + 1);
            steps.Enqueue(() => Engine.SetPointer(TouchPhase.Moved, x1 + (x2 - x1) * t, y1 + (y2 - y1) * t));
        }
        steps.Enqueue(() => Engine.SetPointer(TouchPhase.Ended, x2, y2));
    }

    static void Pair(string name, string other, Action<GameObject, GameObject> act)
    {
        GameObject a = Find(name);
        GameObject b = Find(other);
        if (a != null && b != null)
        {
            act(a, b);
        }
    }

    // The screen: scene, open popups, active buttons and the text of each active text component.
    static void Show()
    {
        GameObject[] active = Engine.Objects.Where(go => go.activeInHierarchy).ToArray();
        Console.Out.WriteLine("scene: " + Engine.ActiveSceneName);
        foreach (GameObject go in active)
        {
            bool underHost = go.transform.parent != null && go.transform.parent.GetComponent<PopupsHost>() != null;
            if (underHost || go.name.EndsWith("Popup(Clone)", StringComparison.Ordinal))
            {
                Console.Out.WriteLine("popup: " + go.name);
            }
        }
        foreach (GameObject go in active)
        {
            Button b = go.GetComponent<Button>();
            if (b != null && b.enabled)
            {
                Console.Out.WriteLine("button: " + go.name + (b.interactable ? "" : " (not interactable)"));
            }
        }
        foreach (GameObject go in active)
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                string text = c is Text t ? t.text : c is TMP_Text tmp ? tmp.text : null;
                if (text != null && ((Behaviour)c).enabled)
                {
                    Console.Out.WriteLine("text: " + PathOf(go.transform) + " = " + text.Replace("\n", "\\n"));
                }
            }
        }
        Console.Out.Flush();
    }
}
