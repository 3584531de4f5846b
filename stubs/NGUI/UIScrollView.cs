// Stand-in for the NGUI UI toolkit: UIScrollView, which moves a clipped panel's content.
using UnityEngine;

/// <summary>
/// Scrolls the content (the widgets below it) of the clipped panel on the same object: moving
/// the panel's transform moves the content, and the panel's clipOffset moves back by the same
/// amount so the visible rectangle stays in place. Content is kept within the view.
/// </summary>
public class UIScrollView : MonoBehaviour {
    public enum Movement {
        Horizontal,
        Vertical,
        Unrestricted,
    }

    public Movement movement = Movement.Vertical;
    /// <summary>The point of the content that ResetPosition puts at the same point of the view.</summary>
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    /// <summary>Keeps the content within the view after moving.</summary>
    public bool restrictWithinPanel = true;

    /// <summary>Set while the view is pressed (Press).</summary>
    protected bool mPressed;
    private UIPanel mPanel;

    private bool mCalculatedBounds;
    private bool mHasContent;
    private Vector3 mMin;
    private Vector3 mMax;

    /// <summary>The clipped panel on the same object.</summary>
    public UIPanel panel {
        get {
            if (mPanel == null) {
                mPanel = GetComponent<UIPanel>();
            }
            return mPanel;
        }
    }

    /// <summary>Speed the content coasts at after a flick or scroll (panel units per frame); it fades each frame.</summary>
    public Vector3 currentMomentum = Vector3.zero;
    /// <summary>How far one scroll-wheel step pushes the content.</summary>
    public float scrollWheelFactor = 0.25f;
    private bool mDragStarted;

    /// <summary>True while pressed and dragged.</summary>
    public bool isDragging {
        get { return mPressed && mDragStarted; }
    }

    /// <summary>Called when a drag of the content ends.</summary>
    public OnDragNotification onDragFinished;
    public delegate void OnDragNotification();

    /// <summary>A press starts or ends; the end keeps the content within the view.</summary>
    public void Press(bool pressed) {
        var dragged = mDragStarted;
        mPressed = pressed;
        mDragStarted = false;
        if (!pressed && restrictWithinPanel) {
            RestrictWithinBounds();
        }
        if (!pressed && dragged && onDragFinished != null) {
            onDragFinished();
        }
    }

    /// <summary>The pressed pointer moved: the press is a drag now.</summary>
    public void Drag() {
        if (mPressed) {
            mDragStarted = true;
        }
    }

    /// <summary>A scroll-wheel step pushes the content along the vertical axis.</summary>
    public void Scroll(float delta) {
        currentMomentum -= new Vector3(0f, delta * scrollWheelFactor, 0f);
    }

    /// <summary>Coasting: moves by the momentum, which fades, while not pressed.</summary>
    protected virtual void LateUpdate() {
        if (mPressed || currentMomentum.magnitude < 0.0001f) {
            return;
        }
        var shift = currentMomentum;
        if (!canMoveHorizontally) shift.x = 0f;
        if (!canMoveVertically) shift.y = 0f;
        MoveRelative(shift);
        currentMomentum *= 0.9f;
        if (currentMomentum.magnitude < 0.0001f) {
            currentMomentum = Vector3.zero;
            if (restrictWithinPanel) {
                RestrictWithinBounds();
            }
        }
    }

    /// <summary>True while the user moves the view (pressed).</summary>
    public bool isMoving {
        get { return mPressed; }
    }

    public bool canMoveHorizontally {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; }
    }

    public bool canMoveVertically {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted; }
    }

    /// <summary>The content's extent in the panel's space.</summary>
    public Bounds bounds {
        get {
            Vector3 min, max;
            var b = new Bounds();
            if (GetContent(out min, out max)) {
                b.SetMinMax(min, max);
            }
            return b;
        }
    }

    /// <summary>Forgets the content's measured extent; it is measured again when next needed.</summary>
    public void InvalidateBounds() {
        mCalculatedBounds = false;
    }

    /// <summary>Measures the rectangle that all active widgets below the view take up, in the panel's space.</summary>
    private void CalculateBounds() {
        mCalculatedBounds = true;
        mHasContent = false;
        var p = panel;
        if (p == null) {
            return;
        }
        var pt = p.transform;
        var widgets = GetComponentsInChildren<UIWidget>();
        for (var i = 0; i < widgets.Length; i++) {
            var w = widgets[i];
            if (w.gameObject == gameObject || !w.enabled) {
                continue;
            }
            var wc = w.worldCorners;
            for (var j = 0; j < 4; j++) {
                var v = pt.InverseTransformPoint(wc[j]);
                if (!mHasContent) {
                    mMin = mMax = v;
                    mHasContent = true;
                } else {
                    mMin = Vector3.Min(mMin, v);
                    mMax = Vector3.Max(mMax, v);
                }
            }
        }
    }

    private bool GetContent(out Vector3 min, out Vector3 max) {
        if (!mCalculatedBounds) {
            CalculateBounds();
        }
        min = mMin;
        max = mMax;
        return mHasContent;
    }

    /// <summary>Puts the content's pivot point at the view's pivot point (e.g. the top of the list at the top of the view).</summary>
    public virtual void ResetPosition() {
        InvalidateBounds();
        Vector3 min, max;
        var p = panel;
        if (p == null || !GetContent(out min, out max)) {
            return;
        }
        var po = NGUIMath.GetPivotOffset(contentPivot);
        var c = p.localCorners;
        var contentPoint = new Vector3(Mathf.Lerp(min.x, max.x, po.x), Mathf.Lerp(min.y, max.y, po.y));
        var viewPoint = new Vector3(Mathf.Lerp(c[0].x, c[2].x, po.x), Mathf.Lerp(c[0].y, c[2].y, po.y));
        var shift = viewPoint - contentPoint;
        if (!canMoveHorizontally) shift.x = 0f;
        if (!canMoveVertically) shift.y = 0f;
        MoveRelative(shift);
    }

    /// <summary>Re-measures the content and moves it back within the view if it has left it.</summary>
    public virtual void UpdatePosition() {
        InvalidateBounds();
        if (restrictWithinPanel) {
            RestrictWithinBounds();
        }
    }

    /// <summary>Moves the content by this many pixels (in the panel's space).</summary>
    private void MoveRelative(Vector3 relative) {
        if (relative == Vector3.zero) {
            return;
        }
        transform.localPosition += relative;
        var p = panel;
        if (p != null) {
            p.clipOffset -= new Vector2(relative.x, relative.y);
        }
        InvalidateBounds();
    }

    /// <summary>
    /// Moves the content the least it takes to stay within the view: content larger than the
    /// view covers it, smaller content lies inside it. Returns true when it moved.
    /// </summary>
    public bool RestrictWithinBounds(bool instant) {
        return RestrictWithinBounds();
    }

    private bool RestrictWithinBounds() {
        Vector3 min, max;
        var p = panel;
        if (p == null || !p.hasClipping || !GetContent(out min, out max)) {
            return false;
        }
        var c = p.localCorners;
        var shift = new Vector3(Constrain(min.x, max.x, c[0].x, c[2].x), Constrain(min.y, max.y, c[0].y, c[2].y));
        if (!canMoveHorizontally) shift.x = 0f;
        if (!canMoveVertically) shift.y = 0f;
        if (shift.sqrMagnitude < 0.0001f) {
            return false;
        }
        MoveRelative(shift);
        return true;
    }

    /// <summary>How far content [cMin, cMax] must move along one axis to be constrained to view [vMin, vMax].</summary>
    private static float Constrain(float cMin, float cMax, float vMin, float vMax) {
        if (cMax - cMin > vMax - vMin) {
            // Larger content must cover the view.
            if (cMin > vMin) return vMin - cMin;
            if (cMax < vMax) return vMax - cMax;
        } else {
            // Smaller content must lie inside the view.
            if (cMin < vMin) return vMin - cMin;
            if (cMax > vMax) return vMax - cMax;
        }
        return 0f;
    }
}
