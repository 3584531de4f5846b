// Stand-in for the NGUI UI toolkit: UICamera, the UI event camera with its selection and touch state.
using UnityEngine;

/// <summary>
/// Marks a camera as one that sends UI events. Holds the shared event state: the selected and
/// hovered objects, the current touch and the control scheme. No pointer events are raised here;
/// the state changes only when code sets it (the host, through SetTouch, as it passes a touch's events).
/// </summary>
public class UICamera : MonoBehaviour {
    public enum ControlScheme {
        Mouse,
        Touch,
        Controller,
    }

    public enum ClickNotification {
        Always,
        BasedOnDelta,
    }

    /// <summary>One pointer: the object it is over and the object it pressed, where it is and how it moved.</summary>
    public class MouseOrTouch {
        public GameObject current;
        public GameObject pressed;
        public Vector2 pos;
        public Vector2 lastPos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public float clickTime;
        public float pressStarted;
        public bool touchBegan = true;
        public bool dragStarted;
        public ClickNotification clickNotification = ClickNotification.Always;
    }

    /// <summary>The id of the pointer whose event is being handled.</summary>
    public static int currentTouchID = -1;

    /// <summary>The camera that sent the current event.</summary>
    public static Camera currentCamera;

    /// <summary>What the last event's ray hit.</summary>
    public static RaycastHit lastHit;

    /// <summary>An object that gets a copy of every event.</summary>
    public static GameObject genericEventHandler;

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

    /// <summary>
    /// Sets the touch state the toolkit sets as it sends a touch's event (OnPress, OnDragStart, OnDrag,
    /// OnDragEnd) to the object: the touch is over the object; a press selects the object and starts
    /// a touch at the screen's centre through the first event camera that has a camera, its ray
    /// hitting one unit ahead; a drag moves the touch by its delta; a release ends the press.
    /// </summary>
    public static void SetTouch(GameObject go, string message, object arg) {
        var press = message == "OnPress" && Equals(arg, true);
        if (currentTouch == null || press) {
            currentTouch = new MouseOrTouch { pos = new Vector2(Screen.width / 2f, Screen.height / 2f), pressStarted = RealTime.time };
            // With the event cameras off (a two-finger gesture on the map), the last camera stays.
            var camera = System.Array.Find(list.buffer, c => c != null && c.cachedCamera != null);
            if (camera != null) {
                currentCamera = camera.cachedCamera;
                lastHit.point = currentCamera.ScreenPointToRay(currentTouch.pos).GetPoint(1f);
            }
        }
        currentTouch.current = go;
        if (message == "OnPress") {
            currentTouch.pressed = press ? go : null;
        }
        if (press) {
            selectedObject = go;
        }
        if (arg is Vector2 delta) {
            currentTouch.lastPos = currentTouch.pos;
            currentTouch.pos += delta;
            currentTouch.delta = delta;
            currentTouch.totalDelta += delta;
        }
        currentTouch.dragStarted |= message == "OnDragStart";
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
