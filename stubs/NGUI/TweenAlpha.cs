// Stand-in for the NGUI UI toolkit: TweenAlpha and PlayForward.
using UnityEngine;

/// <summary>
/// Tweens the alpha of the widget or panel on the same object from one value to another.
/// </summary>
public class TweenAlpha : UITweener {
    public float from = 1f;
    public float to = 1f;

    private UIRect mRect;

    /// <summary>The alpha of the UIRect (widget or panel) on the same object.</summary>
    public float value {
        get { return rect != null ? rect.alpha : 1f; }
        set {
            if (rect != null) {
                rect.alpha = value;
            }
        }
    }

    private UIRect rect {
        get {
            if (mRect == null) {
                mRect = GetComponent<UIRect>();
            }
            return mRect;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished) {
        value = Mathf.Lerp(from, to, factor);
    }
}
