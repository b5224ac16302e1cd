// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenScale, TweenRotation, TweenAlpha) and
// UISpriteAnimation, sampled each frame from game time.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float delay;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    [NonSerialized] float mFactor;
    [NonSerialized] int mDirection = 1;
    [NonSerialized] bool mStarted;
    [NonSerialized] float mStartTime;

    public float tweenFactor
    {
        get { return mFactor; }
        set { mFactor = Mathf.Clamp01(value); }
    }

    public void PlayForward()
    {
        Play(1);
    }

    public void PlayReverse()
    {
        Play(-1);
    }

    void Play(int direction)
    {
        mDirection = direction;
        if (!enabled)
        {
            enabled = true;
            mStarted = false;
        }
        Advance(0f);
    }

    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0 ? 1f : 0f;
        OnUpdate(mFactor);
    }

    void OnDisable()
    {
        mStarted = false;
    }

    void Update()
    {
        Advance(Time.deltaTime);
    }

    // The delay counts from the first sample of a play. At the end the tween samples its last value,
    // disables itself and runs onFinished, which may play it again.
    void Advance(float delta)
    {
        if (!mStarted)
        {
            delta = 0f;
            mStarted = true;
            mStartTime = Time.time + delay;
        }
        if (Time.time < mStartTime)
            return;
        mFactor += duration > 0f ? mDirection * delta / duration : mDirection;
        if (duration <= 0f || mFactor > 1f || mFactor < 0f)
        {
            mFactor = Mathf.Clamp01(mFactor);
            OnUpdate(mFactor);
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
        else
        {
            OnUpdate(mFactor);
        }
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localPosition = Vector3.Lerp(from, to, factor);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor)
    {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localEulerAngles = Vector3.Lerp(from, to, factor);
    }
}

// Fades the widget or panel of its object.
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor)
    {
        UIRect rect = GetComponent<UIRect>();
        if (rect != null)
            rect.alpha = from + (to - from) * factor;
    }
}

// Plays the sprites named namePrefix... of the atlas. The placeholder atlases hold no frames, so a
// clip counts as one frame: a non-looping clip stops once that frame has shown for 1/fps seconds.
public class UISpriteAnimation : MonoBehaviour
{
    [SerializeField] string mPrefix = string.Empty;
    [SerializeField] bool mLoop = true;
    [SerializeField] int mFPS = 30;
    [NonSerialized] bool mActive = true;
    [NonSerialized] float mDelta;

    public string namePrefix
    {
        get { return mPrefix; }
        set { mPrefix = value; }
    }

    public bool loop
    {
        get { return mLoop; }
        set { mLoop = value; }
    }

    public int framesPerSecond
    {
        get { return mFPS; }
        set { mFPS = value; }
    }

    public bool isPlaying
    {
        get { return mActive; }
    }

    public void Play()
    {
        mActive = true;
    }

    public void Pause()
    {
        mActive = false;
    }

    void Update()
    {
        if (!mActive || mFPS <= 0)
            return;
        mDelta += Time.deltaTime;
        float rate = 1f / mFPS;
        if (rate < mDelta)
        {
            mDelta -= rate;
            mActive = mLoop;
        }
    }
}
