// Stand-in for the NGUI UI toolkit: UIGrid (lays children out in cells) and UITextList (paragraphs in a label).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places its active children, in sibling order, in cells of cellWidth x cellHeight: left to
/// right (or top to bottom) with maxPerLine cells per line (0 = one line).
/// </summary>
public class UIGrid : MonoBehaviour {
    public enum Arrangement {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    /// <summary>Skips inactive children, so hidden items leave no gap.</summary>
    public bool hideInactive = true;
    /// <summary>Whether children glide to their cells (here they are placed at once).</summary>
    public bool animateSmoothly = false;
    /// <summary>Set to lay the children out at the next Update.</summary>
    public bool repositionNow = false;

    /// <summary>The children that take part, in order.</summary>
    private List<Transform> GetChildList() {
        var result = new List<Transform>();
        var t = transform;
        for (var i = 0; i < t.childCount; i++) {
            var c = t.GetChild(i);
            if (!hideInactive || c.gameObject.activeSelf) {
                result.Add(c);
            }
        }
        return result;
    }

    /// <summary>Lays the children out now.</summary>
    public void Reposition() {
        repositionNow = false;
        var children = GetChildList();
        int x = 0, y = 0;
        for (var i = 0; i < children.Count; i++) {
            var t = children[i];
            var z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0) {
                x = 0;
                ++y;
            }
        }
        var sv = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (sv != null) {
            sv.InvalidateBounds();
        }
    }

    private void Start() {
        Reposition();
    }

    private void Update() {
        if (repositionNow) {
            Reposition();
        }
    }
}

/// <summary>
/// Keeps a list of paragraphs (the newest last, at most paragraphHistory) and shows them in its
/// label, one per line.
/// </summary>
public class UITextList : MonoBehaviour {
    public UILabel textLabel;
    public UIScrollBar scrollBar;
    public int paragraphHistory = 100;

    /// <summary>How far the text is scrolled: 0 at the top, 1 at the bottom.</summary>
    public float scrollValue { get; set; }

    private readonly List<string> mParagraphs = new List<string>();

    /// <summary>Appends a paragraph.</summary>
    public void Add(string text) {
        mParagraphs.Add(text ?? string.Empty);
        while (paragraphHistory > 0 && mParagraphs.Count > paragraphHistory) {
            mParagraphs.RemoveAt(0);
        }
        Rebuild();
    }

    /// <summary>A drag on the list scrolls it (upward drags toward the end).</summary>
    public void OnDrag(Vector2 delta) {
        scrollValue = Mathf.Clamp01(scrollValue + delta.y / 100f);
    }

    /// <summary>Removes every paragraph.</summary>
    public void Clear() {
        mParagraphs.Clear();
        Rebuild();
    }

    private void Rebuild() {
        if (textLabel == null) {
            textLabel = GetComponent<UILabel>();
        }
        if (textLabel != null) {
            textLabel.text = string.Join("\n", mParagraphs);
        }
    }
}
