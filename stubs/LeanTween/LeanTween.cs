// Stand-in for LeanTween (not available here): tweens run on the engine's frame loop over their time, move/scale/rotate
// transforms and fade/tint UI graphics, sprites and texts, call their value callbacks, and fire setOnComplete when done
// (also for 0 s tweens, on the next frame).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LeanTween()
    {
        Engine.Tick += Update;
    }

    static void Update()
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (!tweens.Contains(d))
            {
                continue;
            }
            if (!ReferenceEquals(d.target, null) && d.target == null)
            {
                tweens.Remove(d);
                continue;
            }
            try
            {
                if (d.Advance(Time.deltaTime))
                {
                    tweens.Remove(d);
                    d.onComplete?.Invoke();
                }
            }
            catch (Exception e)
            {
                tweens.Remove(d);
                Debug.LogException(e);
            }
        }
    }

    static LTDescr Add(GameObject target, float time, Action begin, Action<float> apply)
    {
        var d = new LTDescr { target = target, time = time, begin = begin, apply = apply };
        tweens.Add(d);
        return d;
    }

    static LTDescr Vector(GameObject target, float time, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> to)
    {
        Vector3 from = Vector3.zero;
        Vector3 end = Vector3.zero;
        return Add(target, time, () =>
        {
            from = get();
            end = to(from);
        }, t => set(Vector3.LerpUnclamped(from, end, t)));
    }

    static LTDescr Tint(GameObject target, float time, IEnumerable<Func<Color>> gets, IEnumerable<Action<Color>> sets, Func<Color, Color> to)
    {
        var getters = new List<Func<Color>>(gets);
        var setters = new List<Action<Color>>(sets);
        var from = new Color[getters.Count];
        return Add(target, time, () =>
        {
            for (int i = 0; i < from.Length; i++)
            {
                from[i] = getters[i]();
            }
        }, t =>
        {
            for (int i = 0; i < from.Length; i++)
            {
                Color end = to(from[i]);
                setters[i](new Color(from[i].r + (end.r - from[i].r) * t, from[i].g + (end.g - from[i].g) * t,
                    from[i].b + (end.b - from[i].b) * t, from[i].a + (end.a - from[i].a) * t));
            }
        });
    }

    static LTDescr TintGraphics<T>(GameObject go, float time, Func<Color, Color> to) where T : Graphic
    {
        T[] graphics = go.GetComponentsInChildren<T>(true);
        return Tint(go, time, Array.ConvertAll(graphics, g => (Func<Color>)(() => g.color)),
            Array.ConvertAll(graphics, g => (Action<Color>)(c => g.color = c)), to);
    }

    static Color WithAlpha(Color c, float a)
    {
        return new Color(c.r, c.g, c.b, a);
    }

    public static LTDescr alpha(GameObject go, float to, float time)
    {
        SpriteRenderer[] sprites = go.GetComponentsInChildren<SpriteRenderer>(true);
        return Tint(go, time, Array.ConvertAll(sprites, s => (Func<Color>)(() => s.color)),
            Array.ConvertAll(sprites, s => (Action<Color>)(c => s.color = c)), c => WithAlpha(c, to));
    }

    public static LTDescr alpha(RectTransform rt, float to, float time)
    {
        return TintGraphics<Graphic>(rt.gameObject, time, c => WithAlpha(c, to));
    }

    public static LTDescr color(RectTransform rt, Color to, float time)
    {
        return TintGraphics<Graphic>(rt.gameObject, time, c => to);
    }

    public static LTDescr textAlpha(RectTransform rt, float to, float time)
    {
        return TintGraphics<Text>(rt.gameObject, time, c => WithAlpha(c, to));
    }

    public static LTDescr textColor(RectTransform rt, Color to, float time)
    {
        return TintGraphics<Text>(rt.gameObject, time, c => to);
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        Transform t = go.transform;
        return Vector(go, time, () => t.localScale, v => t.localScale = v, from => to);
    }

    public static LTDescr scale(RectTransform rt, Vector3 to, float time)
    {
        return scale(rt.gameObject, to, time);
    }

    public static LTDescr move(GameObject go, Vector3 to, float time)
    {
        Transform t = go.transform;
        return Vector(go, time, () => t.position, v => t.position = v, from => to);
    }

    public static LTDescr move(RectTransform rt, Vector3 to, float time)
    {
        // Tweens localPosition, whereas LeanTween's move for a RectTransform tweens
        // anchoredPosition3D; the two can differ depending on the anchors and pivot.
        return Vector(rt.gameObject, time, () => rt.localPosition, v => rt.localPosition = v, from => to);
    }

    public static LTDescr moveX(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        return Vector(go, time, () => t.position, v => t.position = v, from => new Vector3(to, from.y, from.z));
    }

    public static LTDescr moveY(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        return Vector(go, time, () => t.position, v => t.position = v, from => new Vector3(from.x, to, from.z));
    }

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
    {
        Transform t = go.transform;
        return Vector(go, time, () => t.localPosition, v => t.localPosition = v, from => to);
    }

    public static LTDescr moveLocalX(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        return Vector(go, time, () => t.localPosition, v => t.localPosition = v, from => new Vector3(to, from.y, from.z));
    }

    public static LTDescr moveLocalY(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        return Vector(go, time, () => t.localPosition, v => t.localPosition = v, from => new Vector3(from.x, to, from.z));
    }

    public static LTDescr rotate(GameObject go, Vector3 to, float time)
    {
        Transform t = go.transform;
        return Vector(go, time, () => t.eulerAngles, v => t.eulerAngles = v, from => to);
    }

    public static LTDescr rotateLocal(GameObject go, Vector3 to, float time)
    {
        Transform t = go.transform;
        return Vector(go, time, () => t.localEulerAngles, v => t.localEulerAngles = v, from => to);
    }

    public static LTDescr rotateZ(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        return Vector(go, time, () => t.localEulerAngles, v => t.localEulerAngles = v, from => new Vector3(from.x, from.y, to));
    }

    public static LTDescr value(GameObject go, Action<float> callback, float from, float to, float time)
    {
        return Add(go, time, null, t => callback(from + (to - from) * t));
    }

    public static LTDescr value(GameObject go, Action<Vector2> callback, Vector2 from, Vector2 to, float time)
    {
        return Add(go, time, null, t => callback(from + (to - from) * t));
    }

    public static LTDescr delayedCall(float delay, Action callback)
    {
        return Add(null, delay, null, null).setOnComplete(callback);
    }

    // No sound plays here; the tween just completes.
    public static LTDescr delayedSound(AudioClip clip, Vector3 pos, float volume)
    {
        return Add(null, 0f, null, null);
    }

    public static void cancel(GameObject go)
    {
        tweens.RemoveAll(d => ReferenceEquals(d.target, go));
    }
}
