// Stand-in for the NGUI UI toolkit: UICamera, the UI event camera with its selection and touch state.
using UnityEngine;

/// <summary>
/// Marks a camera as one that sends UI events. Holds the shared event state: the selected and
/// hovered objects, the current touch and the control scheme. No pointer events are raised here;
/// the state changes only when code sets it.
/// </summary>
public class UICamera : MonoBehaviour {
    public enum ControlScheme {
        Mouse,
        Touch,
        Controller,
    }

    /// <summary>One pointer: the object it is over and the object it pressed.</summary>
    public class MouseOrTouch {
        public GameObject current;
        public GameObject pressed;
    }

    /// <summary>Every enabled event camera.</summary>
    public static BetterList<UICamera> list = new BetterList<UICamera>();

    /// <summary>How the user is driving the UI.</summary>
    public static ControlScheme currentScheme = ControlScheme.Touch;

    /// <summary>The pointer whose event is being handled, or null.</summary>
    public static MouseOrTouch currentTouch;

    /// <summary>The object under the mouse.</summary>
    public static GameObject hoveredObject;

    private static GameObject mSelected;

    /// <summary>
    /// The object with the focus. Changing it sends OnSelect(false) to the old object and
    /// OnSelect(true) to the new one.
    /// </summary>
    public static GameObject selectedObject {
        get { return mSelected; }
        set {
            if (mSelected == value) {
                return;
            }
            var old = mSelected;
            mSelected = value;
            if (old != null) {
                old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
            }
            if (value != null && mSelected == value) {
                value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>The camera component on the same object.</summary>
    public Camera cachedCamera {
        get { return GetComponent<Camera>(); }
    }

    private void OnEnable() {
        if (!list.Contains(this)) {
            list.Add(this);
        }
    }

    private void OnDisable() {
        list.Remove(this);
    }
}
