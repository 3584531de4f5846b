// Stand-in for the NGUI UI toolkit: UITable, which stacks its active children.
using UnityEngine;

/// <summary>
/// Lays its active children out one below the other, by their widgets' heights, when asked to.
/// </summary>
public class UITable : MonoBehaviour {
    public enum Direction {
        Down
    }

    public enum Sorting {
        None,
        Alphabetic
    }

    public int columns = 0;
    public Direction direction = Direction.Down;
    public Sorting sorting = Sorting.None;
    public bool hideInactive = true;
    public float padding = 0f;
    public bool repositionNow = false;

    /// <summary>Stacks the children (by name when sorted alphabetically), one column.</summary>
    public void Reposition() {
        repositionNow = false;
        var y = 0f;
        var children = new System.Collections.Generic.List<Transform>();
        for (var i = 0; i < transform.childCount; i++) {
            children.Add(transform.GetChild(i));
        }
        if (sorting == Sorting.Alphabetic) {
            children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        }
        foreach (var child in children) {
            if (!child.gameObject.activeSelf) {
                continue;
            }
            child.localPosition = new Vector3(child.localPosition.x, -y, child.localPosition.z);
            var widget = child.GetComponent<UIWidget>();
            y += (widget != null ? widget.height : 0) + padding;
        }
    }

    private void LateUpdate() {
        if (repositionNow) {
            Reposition();
        }
    }
}
