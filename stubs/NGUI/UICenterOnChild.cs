// Stand-in for the NGUI UI toolkit: UICenterOnChild.
using UnityEngine;

/// <summary>
/// Centres a scroll view on one of its children (no scrolling is drawn here). Nothing drags in this
/// stand-in, so the view is centred from the start: onFinished runs once, at Start.
/// </summary>
public class UICenterOnChild : MonoBehaviour {
    public delegate void OnCenterCallback();

    public OnCenterCallback onFinished;

    private void Start() {
        if (onFinished != null) {
            onFinished();
        }
    }
}
