// Stand-in for the NGUI UI toolkit: UIRect (anchors) and UIWidget (colour, alpha, depth, size, pivot).
using UnityEngine;

/// <summary>
/// Base of widgets and panels: something with corners, an alpha and four edge anchors.
/// </summary>
public abstract class UIRect : MonoBehaviour {
    public GameObject cachedGameObject {
        get { return gameObject; }
    }

    /// <summary>
    /// One edge anchor: the edge sits at relative (0 = left/bottom, 1 = right/top) across the
    /// target's rectangle plus absolute pixels.
    /// </summary>
    [System.Serializable]
    public class AnchorPoint {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint() { }

        public AnchorPoint(float relative) {
            this.relative = relative;
        }

        public void Set(float relative, float absolute) {
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public abstract float alpha { get; set; }

    /// <summary>Corners in the object's own space: bottom-left, top-left, top-right, bottom-right.</summary>
    public abstract Vector3[] localCorners { get; }

    /// <summary>The same corners in world space.</summary>
    public Vector3[] worldCorners {
        get {
            var c = localCorners;
            var t = transform;
            for (var i = 0; i < 4; i++) {
                c[i] = t.TransformPoint(c[i]);
            }
            return c;
        }
    }

    /// <summary>The nearest rect above this one.</summary>
    public UIRect parent {
        get { return transform.parent == null ? null : NGUITools.FindInParents<UIRect>(transform.parent); }
    }

    /// <summary>True when any edge is anchored to a target.</summary>
    private bool isAnchored {
        get { return leftAnchor.target || rightAnchor.target || bottomAnchor.target || topAnchor.target; }
    }

    /// <summary>Moves the anchored edges to their targets now.</summary>
    public void UpdateAnchors() {
        if (isAnchored) {
            OnAnchor();
        }
    }

    /// <summary>Takes the anchors' targets anew and applies them.</summary>
    public void ResetAnchors() {
        UpdateAnchors();
    }

    /// <summary>Applies the anchors; each kind of rect places itself.</summary>
    protected abstract void OnAnchor();

    /// <summary>
    /// The anchor's edge position in the space of this object's parent: along x for left/right,
    /// along y for bottom/top. Returns false when the anchor has no target.
    /// </summary>
    protected bool GetAnchorEdge(AnchorPoint anchor, bool horizontal, out float edge) {
        edge = 0f;
        if (anchor == null || anchor.target == null) {
            return false;
        }
        var parent = transform.parent;
        var rect = anchor.target.GetComponent<UIRect>();
        Vector3 min, max;
        if (rect != null) {
            var wc = rect.worldCorners;
            min = ToParent(parent, wc[0]);
            max = ToParent(parent, wc[2]);
        } else {
            min = max = ToParent(parent, anchor.target.position);
        }
        edge = horizontal ? Mathf.Lerp(min.x, max.x, anchor.relative) : Mathf.Lerp(min.y, max.y, anchor.relative);
        edge += anchor.absolute;
        return true;
    }

    private static Vector3 ToParent(Transform parent, Vector3 world) {
        return parent == null ? world : parent.InverseTransformPoint(world);
    }
}

/// <summary>
/// A drawable rectangle: colour, alpha, depth, size and pivot. Labels, sprites and textures are
/// widgets.
/// </summary>
public class UIWidget : UIRect {
    public Transform cachedTransform {
        get { return transform; }
    }

    public enum Pivot {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    /// <summary>Which side a size change keeps the aspect ratio from (Free: none).</summary>
    public enum AspectRatioSource {
        Free,
        BasedOnWidth,
    }

    /// <summary>Recorded only; sizes are set as given.</summary>
    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth = 0;

    public Color color {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public int depth {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public virtual int width {
        get { return mWidth; }
        set { mWidth = Mathf.Max(value, minWidth); }
    }

    public virtual int height {
        get { return mHeight; }
        set { mHeight = Mathf.Max(value, minHeight); }
    }

    private const int minWidth = 2;
    private const int minHeight = 2;

    /// <summary>The pivot as a 0-1 offset from the bottom-left corner.</summary>
    public Vector2 pivotOffset {
        get { return NGUIMath.GetPivotOffset(mPivot); }
    }

    public override Vector3[] localCorners {
        get {
            var po = pivotOffset;
            var x0 = -po.x * mWidth;
            var y0 = -po.y * mHeight;
            var x1 = x0 + mWidth;
            var y1 = y0 + mHeight;
            return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }

    /// <summary>Shown: enabled, in an active hierarchy and not fully transparent.</summary>
    public bool isVisible {
        get { return enabled && gameObject.activeInHierarchy && mColor.a > 0.001f; }
    }

    /// <summary>The widget's rectangle as bounds in relativeTo's space.</summary>
    public Bounds CalculateBounds(Transform relativeTo) {
        var c = localCorners;
        var b = new Bounds(relativeTo.InverseTransformPoint(transform.TransformPoint(c[0])), Vector3.zero);
        b.Encapsulate(relativeTo.InverseTransformPoint(transform.TransformPoint(c[2])));
        return b;
    }

    /// <summary>The widget's rectangle as bounds in its own space.</summary>
    public Bounds CalculateBounds() {
        return CalculateBounds(transform);
    }

    /// <summary>Asks for a redraw; this stand-in draws nothing, so there is nothing to redo.</summary>
    public void MarkAsChanged() {
    }

    /// <summary>Rounds position and size to whole pixels.</summary>
    public virtual void MakePixelPerfect() {
        var pos = transform.localPosition;
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        pos.z = Mathf.Round(pos.z);
        transform.localPosition = pos;
        transform.localScale = Vector3.one;
    }

    protected override void OnAnchor() {
        var po = pivotOffset;
        var pos = transform.localPosition;
        var corners = localCorners;
        var left = pos.x + corners[0].x;
        var bottom = pos.y + corners[0].y;
        var right = pos.x + corners[2].x;
        var top = pos.y + corners[2].y;
        float e;
        if (GetAnchorEdge(leftAnchor, true, out e)) left = e;
        if (GetAnchorEdge(rightAnchor, true, out e)) right = e;
        if (GetAnchorEdge(bottomAnchor, false, out e)) bottom = e;
        if (GetAnchorEdge(topAnchor, false, out e)) top = e;
        width = Mathf.RoundToInt(right - left);
        height = Mathf.RoundToInt(top - bottom);
        transform.localPosition = new Vector3(left + po.x * mWidth, bottom + po.y * mHeight, pos.z);
    }

    private void OnEnable() {
        UpdateAnchors();
    }

    private void Start() {
        UpdateAnchors();
    }
}
