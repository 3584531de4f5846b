// Stand-in for the NGUI UI toolkit: UIButton, UIToggle, UIProgressBar and UISlider.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A button: a tap (the OnClick message) runs onClick while the button is enabled.
/// </summary>
public class UIButton : MonoBehaviour {
    /// <summary>The button whose onClick is running.</summary>
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>
    /// Enabled and, when it has a collider, taking touches. Setting it switches the collider
    /// (or the component when there is none).
    /// </summary>
    public bool isEnabled {
        get {
            if (!enabled) {
                return false;
            }
            var col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
        set {
            var col = GetComponent<Collider>();
            if (col != null) {
                col.enabled = value;
            } else {
                enabled = value;
            }
        }
    }

    /// <summary>The tap message.</summary>
    protected virtual void OnClick() {
        if (!isEnabled) {
            return;
        }
        var previous = current;
        current = this;
        try {
            EventDelegate.Execute(onClick);
        } finally {
            current = previous;
        }
    }
}

/// <summary>
/// An on/off switch. Turning one on turns off the others of the same non-zero group; every
/// change runs onChange with UIToggle.current set.
/// </summary>
public class UIToggle : MonoBehaviour {
    /// <summary>Every toggle that has been set up, for group switching.</summary>
    public static BetterList<UIToggle> list = new BetterList<UIToggle>();

    /// <summary>The toggle whose onChange is running.</summary>
    public static UIToggle current;

    /// <summary>Toggles with the same non-zero group form a radio group.</summary>
    public int group = 0;
    /// <summary>The value before the first change.</summary>
    public bool startsActive = false;
    /// <summary>When false, the last active toggle of a group cannot be turned off.</summary>
    public bool optionCanBeNone = false;
    /// <summary>The check mark shown while on.</summary>
    public UIWidget activeSprite;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    private bool mIsActive;
    private bool mStarted;

    /// <summary>Whether the toggle is on. Setting a new value runs the group and onChange.</summary>
    public bool value {
        get { return mStarted ? mIsActive : startsActive; }
        set { Set(value); }
    }

    /// <summary>Sets the value; nothing happens when it is unchanged.</summary>
    public void Set(bool state) {
        Register();
        if (!mStarted) {
            mIsActive = startsActive;
            mStarted = true;
        }
        if (mIsActive == state) {
            return;
        }
        if (!state && group != 0 && !optionCanBeNone && CountActiveInGroup() <= 1) {
            // The last active toggle of a group stays on.
            return;
        }
        mIsActive = state;

        if (state && group != 0) {
            for (var i = 0; i < list.size; i++) {
                var t = list.buffer[i];
                if (t != this && t != null && t.group == group && t.value) {
                    t.ForceOff();
                }
            }
        }
        Notify();
    }

    private void ForceOff() {
        mIsActive = false;
        mStarted = true;
        Notify();
    }

    private void Notify() {
        var previous = current;
        current = this;
        try {
            EventDelegate.Execute(onChange);
        } finally {
            current = previous;
        }
    }

    /// <summary>The toggle that is on in the group, or null.</summary>
    public static UIToggle GetActiveToggle(int group) {
        for (var i = 0; i < list.size; i++) {
            var t = list.buffer[i];
            if (t != null && t.group == group && t.value) {
                return t;
            }
        }
        return null;
    }

    private int CountActiveInGroup() {
        var n = 0;
        for (var i = 0; i < list.size; i++) {
            var t = list.buffer[i];
            if (t != null && t.group == group && t.value) {
                n++;
            }
        }
        return n;
    }

    private void Register() {
        if (!list.Contains(this)) {
            list.Add(this);
        }
    }

    private void Awake() {
        Register();
    }

    private void Start() {
        if (!mStarted) {
            mIsActive = startsActive;
            mStarted = true;
        }
    }

    private void OnDestroy() {
        list.Remove(this);
    }

    /// <summary>The tap message: flips the value while enabled.</summary>
    private void OnClick() {
        if (enabled) {
            value = !value;
        }
    }
}

/// <summary>
/// A bar filled from 0 to 1. Changing the value runs onChange with UIProgressBar.current set and
/// resizes the foreground widget.
/// </summary>
public class UIProgressBar : MonoBehaviour {
    /// <summary>The bar whose onChange is running.</summary>
    public static UIProgressBar current;

    /// <summary>The widget that shows the filled part; its width follows the value.</summary>
    public UIWidget foregroundWidget;
    /// <summary>Moved along the bar with the value, when set.</summary>
    public Transform thumb;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] private float mValue = 1f;
    private int mFullWidth = -1;

    /// <summary>The value, 0 to 1.</summary>
    public float value {
        get { return mValue; }
        set {
            var v = Mathf.Clamp01(value);
            if (mValue != v) {
                mValue = v;
                ForceUpdate();
                var previous = current;
                current = this;
                try {
                    EventDelegate.Execute(onChange);
                } finally {
                    current = previous;
                }
            }
        }
    }

    /// <summary>Brings the foreground and thumb up to the value now.</summary>
    public void ForceUpdate() {
        if (foregroundWidget != null) {
            if (mFullWidth < 0) {
                mFullWidth = foregroundWidget.width;
            }
            foregroundWidget.width = Mathf.RoundToInt(mFullWidth * value);
            if (thumb != null) {
                var p = thumb.localPosition;
                var left = foregroundWidget.transform.localPosition.x - foregroundWidget.pivotOffset.x * mFullWidth;
                p.x = left + mFullWidth * value;
                thumb.localPosition = p;
            }
        }
    }

    private void Start() {
        ForceUpdate();
    }
}

/// <summary>
/// A progress bar the user drags; the value is set the same way.
/// </summary>
public class UISlider : UIProgressBar {
}
