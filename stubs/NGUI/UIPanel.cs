// Stand-in for the NGUI UI toolkit: UIPanel (draw order, alpha, clip region) and UIRoot (UI scaling).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws the widgets below it. Panels are ordered by depth; a panel with a clip region (size
/// above zero) shows only that rectangle, which scroll views move with clipOffset.
/// </summary>
public class UIPanel : UIRect {
    /// <summary>Every enabled panel, in the order they were enabled.</summary>
    public static List<UIPanel> list = new List<UIPanel>();

    [SerializeField] private float mAlpha = 1f;
    [SerializeField] private int mDepth = 0;

    /// <summary>Clip rectangle: centre (x, y) and size (z, w) in the panel's space; no clipping at size 0.</summary>
    public Vector4 baseClipRegion = Vector4.zero;

    /// <summary>How far the clip rectangle has been moved by scrolling.</summary>
    public Vector2 clipOffset = Vector2.zero;

    /// <summary>Width of the soft edge of the clip rectangle.</summary>
    public Vector2 clipSoftness = Vector2.zero;

    public Transform cachedTransform {
        get { return transform; }
    }

    public GameObject cachedGameObject {
        get { return gameObject; }
    }

    /// <summary>The clip rectangle moved by scrolling: centre (x, y) and size (z, w).</summary>
    public Vector4 finalClipRegion {
        get { return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, width, height); }
    }

    /// <summary>
    /// How far the panel's content must move so the rectangle min..max (in the panel's space)
    /// lies within the visible rectangle.
    /// </summary>
    public Vector3 CalculateConstrainOffset(Vector3 min, Vector3 max) {
        var c = localCorners;
        return new Vector3(Constrain(min.x, max.x, c[0].x, c[2].x), Constrain(min.y, max.y, c[0].y, c[2].y), 0f);
    }

    private static float Constrain(float min, float max, float viewMin, float viewMax) {
        if (max - min > viewMax - viewMin) {
            return viewMax - max;
        }
        return min < viewMin ? viewMin - min : max > viewMax ? viewMax - max : 0f;
    }

    /// <summary>The depth one above every enabled panel's, for putting a panel on top.</summary>
    public static int nextUnusedDepth {
        get {
            var highest = int.MinValue;
            for (var i = 0; i < list.Count; i++) {
                highest = Mathf.Max(highest, list[i].depth);
            }
            return highest == int.MinValue ? 0 : highest + 1;
        }
    }

    public override float alpha {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public int depth {
        get { return mDepth; }
        set {
            if (mDepth != value) {
                mDepth = value;
                list.Sort((a, b) => a.mDepth.CompareTo(b.mDepth));
            }
        }
    }

    /// <summary>True when the panel has a clip rectangle.</summary>
    public bool hasClipping {
        get { return baseClipRegion.z > 0f && baseClipRegion.w > 0f; }
    }

    /// <summary>Visible width: the clip rectangle's, or the screen's in UI pixels.</summary>
    public float width {
        get { return hasClipping ? baseClipRegion.z : ScreenSize().x; }
    }

    public float height {
        get { return hasClipping ? baseClipRegion.w : ScreenSize().y; }
    }

    /// <summary>The visible rectangle in the panel's space: bottom-left, top-left, top-right, bottom-right.</summary>
    public override Vector3[] localCorners {
        get {
            float cx = 0f, cy = 0f;
            if (hasClipping) {
                cx = baseClipRegion.x + clipOffset.x;
                cy = baseClipRegion.y + clipOffset.y;
            }
            var hw = width * 0.5f;
            var hh = height * 0.5f;
            return new[] {
                new Vector3(cx - hw, cy - hh), new Vector3(cx - hw, cy + hh),
                new Vector3(cx + hw, cy + hh), new Vector3(cx + hw, cy - hh),
            };
        }
    }

    /// <summary>Screen size in the UI pixels of the root above the panel.</summary>
    private Vector2 ScreenSize() {
        var root = NGUITools.FindInParents<UIRoot>(gameObject);
        float h = root != null ? root.activeHeight : Screen.height;
        float aspect = Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;
        return new Vector2(h * aspect, h);
    }

    protected override void OnAnchor() {
        // Only a clipped panel has edges to move.
        if (!hasClipping) {
            return;
        }
        var c = localCorners;
        var pos = transform.localPosition;
        float left = pos.x + c[0].x, right = pos.x + c[2].x, bottom = pos.y + c[0].y, top = pos.y + c[2].y;
        float e;
        if (GetAnchorEdge(leftAnchor, true, out e)) left = e;
        if (GetAnchorEdge(rightAnchor, true, out e)) right = e;
        if (GetAnchorEdge(bottomAnchor, false, out e)) bottom = e;
        if (GetAnchorEdge(topAnchor, false, out e)) top = e;
        baseClipRegion = new Vector4((left + right) * 0.5f - pos.x - clipOffset.x, (bottom + top) * 0.5f - pos.y - clipOffset.y,
            right - left, top - bottom);
    }

    private void OnEnable() {
        if (!list.Contains(this)) {
            list.Add(this);
            list.Sort((a, b) => a.mDepth.CompareTo(b.mDepth));
        }
        UpdateAnchors();
    }

    private void OnDisable() {
        list.Remove(this);
    }
}

/// <summary>
/// Top of a UI: scales its children so the UI has a fixed height in pixels whatever the screen.
/// </summary>
public class UIRoot : MonoBehaviour {
    public enum Scaling {
        Flexible,
        Constrained,
    }

    /// <summary>Every enabled root.</summary>
    public static List<UIRoot> list = new List<UIRoot>();

    public Scaling scalingStyle = Scaling.Flexible;
    public int manualWidth = 1280;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;
    public bool fitWidth;
    public bool fitHeight = true;
    public bool adjustByDPI;
    public bool shrinkPortraitUI;

    /// <summary>
    /// The UI height in pixels: the screen height kept within minimum and maximum when flexible,
    /// the manual size fitted to the screen when constrained.
    /// </summary>
    public int activeHeight {
        get {
            var sw = Mathf.Max(1, Screen.width);
            var sh = Mathf.Max(1, Screen.height);
            if (scalingStyle == Scaling.Flexible) {
                var h = sh;
                if (adjustByDPI && Screen.dpi > 0f) {
                    h = Mathf.RoundToInt(sh * 96f / Screen.dpi);
                }
                if (shrinkPortraitUI && sh > sw) {
                    h = Mathf.RoundToInt(h * (float)sh / sw);
                }
                return Mathf.Clamp(h, minimumHeight, Mathf.Max(minimumHeight, maximumHeight));
            }
            var screenAspect = (float)sw / sh;
            var manualAspect = (float)manualWidth / Mathf.Max(1, manualHeight);
            if (fitWidth && fitHeight) {
                // The whole manual rectangle stays visible.
                return screenAspect < manualAspect ? Mathf.RoundToInt(manualWidth / screenAspect) : manualHeight;
            }
            if (fitWidth) {
                return Mathf.RoundToInt(manualWidth / screenAspect);
            }
            if (fitHeight) {
                return manualHeight;
            }
            // Neither: the manual rectangle fills the screen.
            return screenAspect > manualAspect ? Mathf.RoundToInt(manualWidth / screenAspect) : manualHeight;
        }
    }

    /// <summary>Size of one screen pixel in UI pixels.</summary>
    public float pixelSizeAdjustment {
        get { return (float)activeHeight / Mathf.Max(1, Screen.height); }
    }

    /// <summary>Scales the root so that activeHeight UI pixels span two world units (an orthographic size of 1).</summary>
    private void UpdateScale() {
        var s = 2f / Mathf.Max(1, activeHeight);
        var ls = transform.localScale;
        if (!Mathf.Approximately(ls.x, s) || !Mathf.Approximately(ls.y, s) || !Mathf.Approximately(ls.z, s)) {
            transform.localScale = new Vector3(s, s, s);
        }
    }

    private void OnEnable() {
        if (!list.Contains(this)) {
            list.Add(this);
        }
    }

    private void OnDisable() {
        list.Remove(this);
    }

    private void Start() {
        UpdateScale();
    }

    private void Update() {
        UpdateScale();
    }
}
