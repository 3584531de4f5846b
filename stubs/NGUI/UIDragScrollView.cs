// Stand-in for the NGUI UI toolkit: UIDragScrollView, which hands a widget's drags to its scroll view.
using UnityEngine;

/// <summary>
/// Hands press, drag and scroll events of this object to the scroll view above it.
/// </summary>
public class UIDragScrollView : MonoBehaviour {
    public UIScrollView scrollView;

    private void OnPress(bool pressed) {
        if (enabled && scrollView != null) {
            scrollView.Press(pressed);
        }
    }

    private void OnDrag(Vector2 delta) {
        if (enabled && scrollView != null) {
            scrollView.Drag();
        }
    }

    private void OnScroll(float delta) {
        if (enabled && scrollView != null) {
            scrollView.Scroll(delta);
        }
    }
}
