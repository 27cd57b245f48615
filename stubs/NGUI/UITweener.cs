// Stand-in for the NGUI toolkit: UITweener, the base of tweens: moves a value from 'from' to 'to' over duration in the frame loop, then runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
        BounceIn,
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    /// <summary>Kept for the caller; the easing comes from method.</summary>
    public AnimationCurve animationCurve;
    /// <summary>Runs on real time, unaffected by Time.timeScale.</summary>
    public bool ignoreTimeScale = true;
    /// <summary>Seconds to wait before the tween starts moving.</summary>
    public float delay;
    public float duration = 1f;

    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor;
    float mDirection = 1f;
    bool mStarted;
    float mWait;

    /// <summary>Adds the tween to the object, or takes the one it has, and starts it forward from the beginning.</summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.duration = duration;
        comp.mDirection = 1f;
        comp.mFactor = 0f;
        comp.mStarted = false;
        comp.enabled = true;
        return comp;
    }

    /// <summary>Writes the value at f (0 = from, 1 = to) to the target.</summary>
    protected abstract void Apply(float f);

    /// <summary>Plays towards 'to' from where the tween stands.</summary>
    public void PlayForward()
    {
        mDirection = 1f;
        enabled = true;
    }

    /// <summary>Plays back towards 'from' from where the tween stands.</summary>
    public void PlayReverse()
    {
        mDirection = -1f;
        enabled = true;
    }

    /// <summary>Goes back to the start of the current direction and shows that value; the delay runs again.</summary>
    public void ResetToBeginning()
    {
        mFactor = mDirection > 0f ? 0f : 1f;
        mStarted = false;
        Apply(Ease(mFactor));
    }

    /// <summary>Removes one delegate from onFinished, or all of them when del is null.</summary>
    public void RemoveOnFinished(EventDelegate del = null)
    {
        if (del == null) onFinished.Clear();
        else onFinished.Remove(del);
    }

    void Update()
    {
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!mStarted)
        {
            mStarted = true;
            mWait = delay;
        }
        if (mWait > 0f)
        {
            mWait -= dt;
            if (mWait > 0f) return;
            dt = -mWait;
            mWait = 0f;
        }

        float step = duration > 0f ? dt / duration : 1f;
        mFactor += step * mDirection;

        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= (float)System.Math.Floor(mFactor);
            else if (mFactor < 0f) mFactor += (float)System.Math.Ceiling(-mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 2f - mFactor;
                mDirection = -mDirection;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mDirection = -mDirection;
            }
        }

        bool finished = style == Style.Once && (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f);
        mFactor = Mathf.Clamp01(mFactor);
        Apply(Ease(mFactor));

        if (finished)
        {
            // Stopped before the callbacks run, so a callback may start the tween again. What a
            // callback adds is for the next finish: the list runs as it stood, then the delegates
            // that stay (not one-shot) go before the added ones.
            enabled = false;
            List<EventDelegate> ran = onFinished;
            onFinished = new List<EventDelegate>();
            EventDelegate.Execute(ran);
            ran.AddRange(onFinished);
            onFinished = ran;
        }
    }

    float Ease(float f)
    {
        switch (method)
        {
            case Method.EaseIn:
                return f * f;
            case Method.EaseOut:
                return 1f - (1f - f) * (1f - f);
            case Method.EaseInOut:
                return f * f * (3f - 2f * f);
            case Method.BounceIn:
                return 1f - Bounce(1f - f);
        }
        return f;
    }

    /// <summary>Rises to 1 and bounces on it twice, lower each time.</summary>
    static float Bounce(float f)
    {
        if (f < 0.5f) return 4f * f * f;
        if (f < 0.85f)
        {
            float d = (f - 0.675f) / 0.175f;
            return 0.9f + 0.1f * d * d;
        }
        float e = (f - 0.925f) / 0.075f;
        return 0.98f + 0.02f * e * e;
    }
}
