// Stand-in for the NGUI UI toolkit: UIEventListener.
using UnityEngine;

/// <summary>
/// Passes its object's click message to a delegate set in code.
/// </summary>
public class UIEventListener : MonoBehaviour {
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    /// <summary>The object's listener, added when it has none.</summary>
    public static UIEventListener Get(GameObject go) {
        return go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
    }

    private void OnClick() {
        if (onClick != null) {
            onClick(gameObject);
        }
    }
}
