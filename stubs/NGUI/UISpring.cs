// Stand-in for the NGUI UI toolkit: SpringPosition and SpringPanel (move an object or a scroll view's
// panel toward a target over a few frames), UIScrollBar and UIEventTrigger.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves its object's local position toward a target, faster with a higher strength, and stops
/// there.
/// </summary>
public class SpringPosition : MonoBehaviour {
    public Vector3 target;
    public float strength = 10f;

    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength) {
        var sp = go.GetComponent<SpringPosition>() ?? go.AddComponent<SpringPosition>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    private void Update() {
        transform.localPosition = NGUIMath.SpringLerp(transform.localPosition, target, strength, RealTime.deltaTime);
        if ((transform.localPosition - target).sqrMagnitude < 0.01f) {
            transform.localPosition = target;
            enabled = false;
        }
    }
}

/// <summary>
/// Moves a scroll view's panel toward a target position; the clip offset moves back by the same
/// amount, so the content scrolls within the view.
/// </summary>
public class SpringPanel : MonoBehaviour {
    public Vector3 target;
    public float strength = 10f;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength) {
        var sp = go.GetComponent<SpringPanel>() ?? go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    private void Update() {
        var before = transform.localPosition;
        var after = NGUIMath.SpringLerp(before, target, strength, RealTime.deltaTime);
        if ((after - target).sqrMagnitude < 0.01f) {
            after = target;
            enabled = false;
        }
        transform.localPosition = after;
        var panel = GetComponent<UIPanel>();
        if (panel != null) {
            panel.clipOffset -= new Vector2(after.x - before.x, after.y - before.y);
        }
    }
}

/// <summary>
/// A scroll bar: its value is the scroll position and barSize the share of the content that is
/// visible (1 when all of it is).
/// </summary>
public class UIScrollBar : UIProgressBar {
    public float barSize = 1f;
}

/// <summary>
/// Runs its lists when its object is selected or deselected, pressed or released.
/// </summary>
public class UIEventTrigger : MonoBehaviour {
    public List<EventDelegate> onSelect = new List<EventDelegate>();
    public List<EventDelegate> onDeselect = new List<EventDelegate>();
    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();

    private void OnSelect(bool selected) {
        EventDelegate.Execute(selected ? onSelect : onDeselect);
    }

    private void OnPress(bool pressed) {
        EventDelegate.Execute(pressed ? onPress : onRelease);
    }
}
