// Stand-in for the NGUI UI toolkit: UIAnchor, which keeps a widget at a side of its container.
using UnityEngine;

/// <summary>
/// Stand-in for the UI toolkit's anchor: the side of its container it sticks to and a pixel offset.
/// </summary>
public class UIAnchor : MonoBehaviour {
    public enum Side {
        Bottom
    }

    public GameObject container;
    public Side side;
    public Vector2 pixelOffset;
}
