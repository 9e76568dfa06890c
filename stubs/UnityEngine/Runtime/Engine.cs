// Stand-in for the Unity player loop (engine not available here): the scene's objects, the lifecycle messages,
// one frame per Frame(dt) call (Start, Update, coroutines, tweens, end-of-frame destroys, scene loads),
// and the hooks a host uses to set scenes up and deliver input and physics events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Engine keeps the scene list and moves scripts through their lifecycle. Register adds new
    /// objects, the Wake paths send Awake and OnEnable once each, and Disable and DestroyNow undo
    /// them. Frame sends Start and Update, steps coroutines and Tick, then EndOfFrame loads any
    /// requested scene and empties the destroy queue. While a scene is being set up, new objects
    /// wait in pendingWake and are woken together afterwards.
    /// </summary>
    public static class Engine
    {
        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<GameObject> pendingWake = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static bool settingUp;
        static string pendingScene;
        internal static int buildingPrefab;

        // Set by the host: creates the named scene's objects (return false for an unknown scene).
        public static Func<string, bool> SceneSetup;

        // Engine parts that run once a frame after coroutines (tweens).
        public static event Action Tick;

        public static string ActiveSceneName { get; private set; } = "";

        public static bool QuitRequested { get; private set; }

        public static GameObject[] Objects
        {
            get { return SceneObjects().ToArray(); }
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return scene.ToArray().Where(go => !go.destroyed);
        }

        internal static void Register(GameObject go)
        {
            if (buildingPrefab > 0)
            {
                return;
            }
            go.inScene = true;
            scene.Add(go);
            if (settingUp)
            {
                pendingWake.Add(go);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            GameObject go = c.gameObject;
            if (go.inScene && !settingUp && go.activeInHierarchy && c is MonoBehaviour mb)
            {
                Wake(mb);
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed)
            {
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Send(mb, "Awake");
            }
            if (mb.enabled && !mb.enableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.enableCalled = true;
                Messages.Send(mb, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (mb.enableCalled)
            {
                mb.enableCalled = false;
                Messages.Send(mb, "OnDisable");
            }
        }

        static IEnumerable<GameObject> Subtree(GameObject go, bool activeOnly)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (!activeOnly || child.gameObject.activeSelf)
                {
                    foreach (GameObject g in Subtree(child.gameObject, activeOnly))
                    {
                        yield return g;
                    }
                }
            }
        }

        static MonoBehaviour[] Behaviours(GameObject go)
        {
            return go.components.OfType<MonoBehaviour>().ToArray();
        }

        // Wakes an object (and its active children) that is active in the scene: Awake and OnEnable as needed.
        internal static void WakeTree(GameObject go)
        {
            if (!go.inScene || settingUp || !go.activeInHierarchy)
            {
                return;
            }
            foreach (GameObject g in Subtree(go, true).ToArray())
            {
                foreach (MonoBehaviour mb in Behaviours(g))
                {
                    Wake(mb);
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (!go.inScene || settingUp || go.activeInHierarchy == wasActive)
            {
                return;
            }
            if (!wasActive)
            {
                WakeTree(go);
                return;
            }
            foreach (GameObject g in Subtree(go, true).ToArray())
            {
                foreach (MonoBehaviour mb in Behaviours(g))
                {
                    Disable(mb);
                    mb.StopAllCoroutines();
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb.gameObject.inScene && !settingUp && mb.gameObject.activeInHierarchy)
            {
                if (mb.enabled)
                {
                    Wake(mb);
                }
                else
                {
                    Disable(mb);
                }
            }
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                GameObject[] tree = Subtree(go, false).ToArray();
                foreach (GameObject g in tree)
                {
                    foreach (MonoBehaviour mb in Behaviours(g))
                    {
                        Disable(mb);
                    }
                }
                foreach (GameObject g in tree)
                {
                    foreach (MonoBehaviour mb in Behaviours(g))
                    {
                        if (mb.awoken)
                        {
                            Messages.Send(mb, "OnDestroy");
                        }
                    }
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components)
                    {
                        (c as MonoBehaviour)?.StopAllCoroutines();
                        c.destroyed = true;
                    }
                    g.destroyed = true;
                    scene.Remove(g);
                }
                go.transform.SetParent(null, false);
            }
            else if (obj is Component c)
            {
                if (c is Transform)
                {
                    Debug.LogError("Can't destroy a Transform; destroy its GameObject instead.");
                    return;
                }
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    if (mb.awoken)
                    {
                        Messages.Send(mb, "OnDestroy");
                    }
                    mb.StopAllCoroutines();
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void SendToAll(GameObject go, string message, object arg)
        {
            foreach (MonoBehaviour mb in Behaviours(go))
            {
                Messages.Send(mb, message, arg);
            }
        }

        // Host physics event: each object gets OnTriggerEnter2D with the other's collider.
        public static void Trigger(GameObject a, GameObject b)
        {
            SendToAll(a, "OnTriggerEnter2D", b.GetComponent<Collider2D>());
            SendToAll(b, "OnTriggerEnter2D", a.GetComponent<Collider2D>());
        }

        // Host physics event: each object gets the message (OnCollisionEnter2D / OnCollisionExit2D) with a Collision2D
        // seen from its side.
        public static void Collide(GameObject a, GameObject b, string message)
        {
            SendToAll(a, message, new Collision2D(a, b));
            SendToAll(b, message, new Collision2D(b, a));
        }

        // Loads a scene now: drops what is not kept, lets the host create the scene's objects, fills their
        // unset serialized fields with placeholders, then runs Awake/OnEnable in creation order.
        public static void LoadScene(string name)
        {
            foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray())
            {
                DestroyNow(go);
            }
            ActiveSceneName = name;
            settingUp = true;
            pendingWake.Clear();
            try
            {
                if (SceneSetup == null || !SceneSetup(name))
                {
                    Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not in the host's scene table.");
                }
                foreach (GameObject go in pendingWake.ToArray())
                {
                    Placeholders.FillObject(go);
                }
            }
            catch (Exception e)
            {
                Messages.Report(e);
            }
            finally
            {
                settingUp = false;
            }
            GameObject[] created = pendingWake.ToArray();
            pendingWake.Clear();
            foreach (GameObject go in created)
            {
                if (!go.destroyed && go.activeInHierarchy)
                {
                    foreach (MonoBehaviour mb in Behaviours(go))
                    {
                        Wake(mb);
                    }
                }
            }
        }

        internal static void RequestScene(string name)
        {
            pendingScene = name;
        }

        // Runs one frame of dt seconds.
        public static void Frame(float dt)
        {
            // deltaTime is taken as given, while Unity caps it at Time.maximumDeltaTime, a third
            // of a second by default.
            Time.deltaTime = dt;
            Time.time += dt;
            Time.frameCount++;
            WWW.PollAll();
            MonoBehaviour[] live = SceneObjects().Where(g => g.activeInHierarchy).SelectMany(Behaviours).ToArray();
            foreach (MonoBehaviour mb in live)
            {
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled && !mb.destroyed)
                {
                    mb.started = true;
                    Messages.Send(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in live)
            {
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled)
                {
                    Messages.Send(mb, "Update");
                }
            }
            foreach (MonoBehaviour mb in live)
            {
                foreach (Coroutine co in mb.coroutines.ToArray())
                {
                    if (!mb.destroyed && co.Ready())
                    {
                        co.Step();
                    }
                }
            }
            // Neither FixedUpdate nor LateUpdate is ever sent here, while Unity sends LateUpdate
            // after coroutines each frame.
            try
            {
                Tick?.Invoke();
            }
            catch (Exception e)
            {
                Messages.Report(e);
            }
            EndOfFrame();
        }

        // Host input for the next frame: a one-finger touch in the given phase at (x, y), also seen as mouse button 0.
        public static void SetPointer(TouchPhase phase, float x, float y)
        {
            Input.touch = new Touch { position = new Vector2(x, y), phase = phase };
            Input.mouse = new Vector3(x, y, 0f);
            Input.mouseUp = phase == TouchPhase.Ended;
            Input.mouseHeld = phase != TouchPhase.Ended;
        }

        static void EndOfFrame()
        {
            Input.EndFrame();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
            // After a load too: what the new scene's Awake destroys is gone before its first Start.
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        // Application.Quit: OnApplicationQuit on every live script, then every object is destroyed (OnDisable,
        // OnDestroy) and the host ends.
        internal static void Quit()
        {
            if (QuitRequested)
            {
                return;
            }
            QuitRequested = true;
            foreach (GameObject go in SceneObjects().ToArray())
            {
                foreach (MonoBehaviour mb in Behaviours(go))
                {
                    Messages.Send(mb, "OnApplicationQuit");
                }
            }
            foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null).ToArray())
            {
                DestroyNow(go);
            }
        }
    }
}
