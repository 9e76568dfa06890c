// Stand-in for LeanTween's LTDescr (LeanTween not available here): one running tween, set up by chained calls.
using System;
using UnityEngine;

public class LTDescr
{
    static int nextId;
    public readonly int id = ++nextId;
    internal GameObject target;
    internal float time;
    internal float delay;
    internal float passed;
    internal bool started;
    internal bool backwards;
    internal int legsLeft = 1;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action begin;
    internal Action<float> apply;
    internal Action onComplete;

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setEase(LeanTweenType ease)
    {
        this.ease = ease;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    // Forever there and back.
    public LTDescr setLoopPingPong()
    {
        legsLeft = -1;
        return this;
    }

    // There and back the given number of times, then complete.
    public LTDescr setLoopPingPong(int loops)
    {
        legsLeft = loops < 0 ? -1 : loops * 2;
        return this;
    }

    // Advances by dt; true when the tween has finished.
    internal bool Advance(float dt)
    {
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f)
            {
                return false;
            }
            dt = -delay;
        }
        if (!started)
        {
            started = true;
            begin?.Invoke();
        }
        passed += dt;
        float ratio = time <= 0f ? 1f : Mathf.Clamp01(passed / time);
        float eased = Ease(ease, ratio);
        apply?.Invoke(backwards ? 1f - eased : eased);
        if (ratio < 1f)
        {
            return false;
        }
        if (legsLeft == -1 || legsLeft > 1)
        {
            if (legsLeft > 1)
            {
                legsLeft--;
            }
            backwards = !backwards;
            passed = 0f;
            return false;
        }
        return true;
    }

    static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeInQuad:
                return t * t;
            case LeanTweenType.easeOutQuad:
                return t * (2f - t);
            case LeanTweenType.easeInOutQuad:
                return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            case LeanTweenType.easeInCubic:
                return t * t * t;
            case LeanTweenType.easeOutCubic:
                return 1f + (t - 1f) * (t - 1f) * (t - 1f);
            case LeanTweenType.easeInOutCubic:
                return t < 0.5f ? 4f * t * t * t : 1f + 4f * (t - 1f) * (t - 1f) * (t - 1f);
            case LeanTweenType.easeInBounce:
                return 1f - BounceOut(1f - t);
            case LeanTweenType.easeSpring:
                return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
            default:
                return t;
        }
    }

    static float BounceOut(float t)
    {
        if (t < 1f / 2.75f)
        {
            return 7.5625f * t * t;
        }
        if (t < 2f / 2.75f)
        {
            t -= 1.5f / 2.75f;
            return 7.5625f * t * t + 0.75f;
        }
        if (t < 2.5f / 2.75f)
        {
            t -= 2.25f / 2.75f;
            return 7.5625f * t * t + 0.9375f;
        }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }
}
