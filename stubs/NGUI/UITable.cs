// Stand-in for the NGUI UI toolkit: UITable, which stacks its active children.
using UnityEngine;

/// <summary>
/// Lays its active children out one below the other, by their widgets' heights, when asked to.
/// </summary>
public class UITable : MonoBehaviour {
    public float padding = 0f;
    public bool repositionNow = false;

    public void Reposition() {
        repositionNow = false;
        var y = 0f;
        for (var i = 0; i < transform.childCount; i++) {
            var child = transform.GetChild(i);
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
