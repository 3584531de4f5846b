// Stand-in for the EasyTouch add-on: the touch gesture events the code subscribes to. There is no
// touch screen here, so the events fire only when something raises them (the host, through Raise).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A touch gesture as passed to the EasyTouch events.
/// </summary>
public class Gesture {
    public int fingerIndex;
    public int touchCount;
    public Vector2 startPosition;
    public Vector2 position;
    public Vector2 deltaPosition;
    public float deltaTime;
    public float actionTime;
    public float swipeLength;
    public Vector2 swipeVector;
    public float deltaPinch;

    /// <summary>The position as a fraction of the screen's size.</summary>
    public Vector2 NormalizedPosition() {
        return new Vector2(position.x / Screen.width, position.y / Screen.height);
    }
}

/// <summary>
/// Gesture recognizer: static events per gesture, the NGUI cameras whose touches it leaves to NGUI.
/// </summary>
public class EasyTouch : MonoBehaviour {
    public delegate void TouchStartHandler(Gesture gesture);
    public delegate void TouchUpHandler(Gesture gesture);
    public delegate void SwipeStartHandler(Gesture gesture);
    public delegate void SwipeHandler(Gesture gesture);
    public delegate void SwipeEndHandler(Gesture gesture);
    public delegate void SimpleTapHandler(Gesture gesture);
    public delegate void TouchStart2FingersHandler(Gesture gesture);
    public delegate void TouchUp2FingersHandler(Gesture gesture);
    public delegate void PinchInHandler(Gesture gesture);
    public delegate void PinchOutHandler(Gesture gesture);
    public delegate void PinchEndHandler(Gesture gesture);

    public static event TouchStartHandler On_TouchStart;
    public static event TouchUpHandler On_TouchUp;
    public static event SwipeStartHandler On_SwipeStart;
    public static event SwipeHandler On_Swipe;
    public static event SwipeEndHandler On_SwipeEnd;
    public static event SimpleTapHandler On_SimpleTap;
    public static event TouchStart2FingersHandler On_TouchStart2Fingers;
    public static event TouchUp2FingersHandler On_TouchUp2Fingers;
    public static event PinchInHandler On_PinchIn;
    public static event PinchOutHandler On_PinchOut;
    public static event PinchEndHandler On_PinchEnd;

    /// <summary>The last EasyTouch component that woke up.</summary>
    public static EasyTouch instance;

    static bool _enabled = true;
    static int _fingers;
    static Vector2 _start, _last;
    static float _startTime, _lastTime;

    public LayerMask nGUILayers;
    public List<Camera> nGUICameras = new List<Camera>();

    void Awake() {
        instance = this;
        // A new recognizer starts enabled, with no finger down.
        _enabled = true;
        _fingers = 0;
    }

    void OnDestroy() {
        if (instance == this) instance = null;
    }

    /// <summary>Turns gesture recognition on or off.</summary>
    public static void SetEnabled(bool enable) { _enabled = enable; }

    /// <summary>
    /// Raises a gesture event by its name (On_SwipeStart, On_PinchIn, ...) as fingers on the screen would:
    /// at screen point x, y with touchCount fingers and the pinch delta. The fingers stay on the screen
    /// until an event of a gesture's end (On_SwipeEnd, On_PinchEnd, On_TouchUp, ...); the gesture carries
    /// where they came down, how far they moved since the last event and since they came down (the swipe),
    /// and the (unscaled) time since the last event and since they came down.
    /// </summary>
    public static void Raise(string gestureEvent, float x, float y, int touchCount, float deltaPinch) {
        var field = typeof(EasyTouch).GetField(gestureEvent, BindingFlags.Static | BindingFlags.NonPublic);
        if (field == null) throw new ArgumentException("no gesture event " + gestureEvent);
        var handler = (Delegate)field.GetValue(null);
        var position = new Vector2(x, y);
        // A touch starts where the fingers come down; each event's delta is the move since the last one.
        if (_fingers == 0) {
            _start = _last = position;
            _startTime = _lastTime = Time.unscaledTime;
        }
        Vector2 swipe = position - _start;
        var gesture = new Gesture { startPosition = _start, position = position, deltaPosition = position - _last, touchCount = touchCount, deltaPinch = deltaPinch,
            swipeVector = swipe, swipeLength = ((Vector3)swipe).magnitude, deltaTime = Time.unscaledTime - _lastTime, actionTime = Time.unscaledTime - _startTime };
        _last = position;
        _lastTime = Time.unscaledTime;
        _fingers = gestureEvent.EndsWith("End") || gestureEvent.Contains("Up") || gestureEvent == "On_SimpleTap" ? 0 : touchCount;
        if (_enabled && handler != null) {
            handler.DynamicInvoke(gesture);
        }
    }

    /// <summary>Number of fingers on the screen.</summary>
    public static int GetTouchCount() { return _enabled ? _fingers : 0; }
}
