// Stands in for the NGUI toolkit: tweens (UITweener, TweenAlpha, TweenScale) and SpringPosition, run by the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AnimationOrTween
{
    public enum Direction { Reverse = -1, Forward = 1 }
}

public abstract class UITweener : MonoBehaviour
{
    /// <summary>
    /// Only these three curves exist here; NGUI's tweener also offers EaseInOut, BounceIn and
    /// BounceOut.
    /// </summary>
    public enum Method { Linear, EaseIn, EaseOut }

    public static UITweener current;
    public Method method = Method.Linear;
    public float delay;
    public float duration = 1;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted;
    float mStartTime, mDuration, mAmountPerDelta = 1000, mFactor;

    float amountPerDelta
    {
        get
        {
            if (duration == 0) return 1000;
            if (mDuration != duration)
            {
                mDuration = duration;
                mAmountPerDelta = Math.Abs(1 / duration) * Math.Sign(mAmountPerDelta);
            }
            return mAmountPerDelta;
        }
    }

    public AnimationOrTween.Direction direction => amountPerDelta < 0 ? AnimationOrTween.Direction.Reverse : AnimationOrTween.Direction.Forward;

    // Advances by the frame time once the delay has passed (not in the frame it starts, as NGUI); when it runs past an end it stops and raises onFinished.
    protected void Update()
    {
        // This always steps by Time.deltaTime, whereas NGUI's tweener by default ignores the time
        // scale and steps by real time.
        float delta = Time.deltaTime;
        if (!mStarted) { delta = 0; mStarted = true; mStartTime = Time.time + delay; }
        if (Time.time < mStartTime) return;
        mFactor += amountPerDelta * delta;
        // Every run stops at the first end it passes, like NGUI's Once style; NGUI's Loop and
        // PingPong styles don't exist here.
        if (duration == 0 || mFactor > 1 || mFactor < 0)
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            if (current == this) return;
            var before = current;
            current = this;
            var finished = onFinished;
            onFinished = new List<EventDelegate>();
            EventDelegate.Execute(finished);
            foreach (var d in finished) if (!onFinished.Contains(d)) onFinished.Add(d);
            current = before;
        }
        else Sample(mFactor, false);
    }

    protected void OnDisable() => mStarted = false;

    void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        if (method == Method.EaseIn) val = 1 - (float)Math.Sin(0.5 * Math.PI * (1 - val));
        else if (method == Method.EaseOut) val = (float)Math.Sin(0.5 * Math.PI * val);
        OnUpdate(val, isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public void SetOnFinished(EventDelegate.Callback del) => EventDelegate.Set(onFinished, del);

    public void Play(bool forward)
    {
        mAmountPerDelta = Math.Abs(amountPerDelta);
        if (!forward) mAmountPerDelta = -mAmountPerDelta;
        if (!enabled) { enabled = true; mStarted = false; }
        Update();
    }

    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = amountPerDelta < 0 ? 1 : 0;
        Sample(mFactor, false);
    }

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        var comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.mFactor = 0;
        comp.duration = comp.mDuration = duration;
        comp.delay = 0;
        comp.mAmountPerDelta = duration > 0 ? Math.Abs(1 / duration) : 1000;
        comp.onFinished.Clear();
        comp.enabled = true;
        return comp;
    }

    // A zero duration jumps to the end at once.
    protected static T Finish<T>(T comp, float duration) where T : UITweener
    {
        if (duration <= 0) { comp.Sample(1, true); comp.enabled = false; }
        return comp;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1, to = 1;
    float mAlpha = 1;

    // The alpha of the object's widget or panel (or else of its first child one); an object without any keeps its own.
    UIRect rect => GetComponent<UIRect>() ?? GetComponentInChildren<UIRect>();
    float value
    {
        get { var r = rect; return r != null ? r.alpha : mAlpha; }
        set { var r = rect; if (r != null) r.alpha = value; else mAlpha = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) => value = from + (to - from) * factor;

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        var comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        return Finish(comp, duration);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;

    Vector3 value { get => transform.localScale; set => transform.localScale = value; }

    protected override void OnUpdate(float factor, bool isFinished) => value = from * (1 - factor) + to * factor;

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        var comp = Begin<TweenScale>(go, duration);
        comp.from = comp.value;
        comp.to = scale;
        return Finish(comp, duration);
    }
}

// Springs the object's local position towards target while enabled, and turns itself off on arrival.
public class SpringPosition : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10;
    float mThreshold;

    protected void Update()
    {
        var t = transform;
        if (mThreshold == 0) mThreshold = (target - t.localPosition).sqrMagnitude * 0.00001f;
        int ms = (int)Math.Round(Math.Min(Time.deltaTime, 1) * 1000);
        t.localPosition = Vector3.Lerp(t.localPosition, target, 1 - (float)Math.Pow(1 - 0.001 * strength, ms));
        if (mThreshold >= (target - t.localPosition).sqrMagnitude)
        {
            t.localPosition = target;
            // Arriving only disables the component; NGUI's SpringPosition also calls its
            // onFinished delegate, which this stub lacks.
            enabled = false;
        }
    }
}
