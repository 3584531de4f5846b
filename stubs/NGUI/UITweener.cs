// Stand-in for the NGUI UI toolkit: UITweener, TweenRotation, TweenPosition, TweenScale, TweenWidth, TweenHeight
// and UIPlayTween.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the tweens: while enabled, moves a factor from 0 to 1 (or back) over duration seconds
/// and applies it. A one-way tween applies its end value, runs onFinished and disables itself.
/// </summary>
public abstract class UITweener : MonoBehaviour {
    public enum Style {
        Once,
        Loop,
        PingPong,
    }

    public Style style = Style.Once;
    public float delay = 0f;
    public float duration = 1f;
    /// <summary>Advances on the unscaled clock, so it runs while the game is paused.</summary>
    public bool ignoreTimeScale = true;
    /// <summary>Which UIPlayTween group plays it.</summary>
    public int tweenGroup = 0;

    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float mFactor = 0f;
    private float mDirection = 1f;
    private float mDelayLeft = -1f;

    /// <summary>Change of the factor per second: 1/duration, negative when playing backwards.</summary>
    public float amountPerDelta {
        get { return (duration > 0f ? 1f / duration : 1000f) * mDirection; }
    }

    /// <summary>Starts (or continues) playing in the given direction.</summary>
    public void Play(bool forward) {
        mDirection = forward ? 1f : -1f;
        mDelayLeft = delay;
        enabled = true;
    }

    public AnimationOrTween.Direction direction {
        get { return mDirection < 0f ? AnimationOrTween.Direction.Reverse : AnimationOrTween.Direction.Forward; }
    }

    public void PlayForward() { Play(true); }

    public void PlayReverse() { Play(false); }

    /// <summary>Puts the tween back at its start for the current direction and applies that.</summary>
    public void ResetToBeginning() {
        mFactor = mDirection < 0f ? 1f : 0f;
        mDelayLeft = delay;
        Sample(mFactor, false);
    }

    /// <summary>Applies the value at this factor.</summary>
    private void Sample(float factor, bool isFinished) {
        OnUpdate(Mathf.Clamp01(factor), isFinished);
    }

    /// <summary>Applies the value at this factor to the target.</summary>
    protected abstract void OnUpdate(float factor, bool isFinished);

    private void Update() {
        var delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        if (mDelayLeft > 0f) {
            mDelayLeft -= delta;
            if (mDelayLeft > 0f) {
                return;
            }
            delta = -mDelayLeft;
        }
        mDelayLeft = 0f;

        mFactor += amountPerDelta * delta;
        if (style == Style.Loop) {
            if (mFactor > 1f) {
                mFactor -= Mathf.Floor(mFactor);
            } else if (mFactor < 0f) {
                mFactor += Mathf.Ceil(-mFactor);
            }
        } else if (style == Style.PingPong) {
            if (mFactor > 1f) {
                mFactor = 2f - mFactor;
                mDirection = -mDirection;
            } else if (mFactor < 0f) {
                mFactor = -mFactor;
                mDirection = -mDirection;
            }
            mFactor = Mathf.Clamp01(mFactor);
        }

        if (style == Style.Once && (mFactor >= 1f || mFactor <= 0f)) {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            EventDelegate.Execute(onFinished);
        } else {
            Sample(mFactor, false);
        }
    }
}

/// <summary>
/// Turns its object's local rotation from one set of Euler angles to another.
/// </summary>
public class TweenRotation : UITweener {
    public Vector3 from;
    public Vector3 to;

    /// <summary>The object's local rotation.</summary>
    public Quaternion value {
        get { return transform.localRotation; }
        set { transform.localRotation = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) {
        value = Quaternion.Euler(new Vector3(
            Mathf.Lerp(from.x, to.x, factor), Mathf.Lerp(from.y, to.y, factor), Mathf.Lerp(from.z, to.z, factor)));
    }
}

/// <summary>
/// Scales its object's transform from one local scale to another.
/// </summary>
public class TweenScale : UITweener {
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished) {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }
}

/// <summary>
/// Moves its object's local position from one point to another.
/// </summary>
public class TweenPosition : UITweener {
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished) {
        transform.localPosition = Vector3.Lerp(from, to, factor);
    }
}

/// <summary>
/// Changes its widget's width from one value to another.
/// </summary>
public class TweenWidth : UITweener {
    public int from = 100;
    public int to = 100;

    protected override void OnUpdate(float factor, bool isFinished) {
        GetComponent<UIWidget>().width = Mathf.RoundToInt(Mathf.Lerp(from, to, factor));
    }
}

/// <summary>
/// Changes its widget's height from one value to another.
/// </summary>
public class TweenHeight : UITweener {
    public int from = 100;
    public int to = 100;

    protected override void OnUpdate(float factor, bool isFinished) {
        GetComponent<UIWidget>().height = Mathf.RoundToInt(Mathf.Lerp(from, to, factor));
    }
}

/// <summary>
/// Plays the tweens of a target object (of one group, optionally in its children too) and runs
/// onFinished once all of them have finished.
/// </summary>
public class UIPlayTween : MonoBehaviour {
    /// <summary>The object whose tweens play; this object when unset.</summary>
    public GameObject tweenTarget;
    public int tweenGroup = 0;
    public bool includeChildren = false;

    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private readonly List<UITweener> mPlaying = new List<UITweener>();
    private bool mWaiting;

    /// <summary>Plays the target's tweens forward or backward from where they are.</summary>
    public void Play(bool forward) {
        var go = tweenTarget != null ? tweenTarget : gameObject;
        if (!go.activeSelf) {
            go.SetActive(true);
        }
        var tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
        mPlaying.Clear();
        foreach (var tw in tweens) {
            if (tw.tweenGroup == tweenGroup) {
                tw.Play(forward);
                mPlaying.Add(tw);
            }
        }
        // Finishing is noticed in Update, so handlers added right after Play still run.
        mWaiting = true;
    }

    private void Update() {
        if (!mWaiting) {
            return;
        }
        foreach (var tw in mPlaying) {
            if (tw != null && tw.enabled) {
                return;
            }
        }
        mWaiting = false;
        mPlaying.Clear();
        EventDelegate.Execute(onFinished);
    }
}

namespace AnimationOrTween {
    /// <summary>The way a tween plays.</summary>
    public enum Direction {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }
}
