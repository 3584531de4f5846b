// Stand-in for the EasyTouch add-on: the touch gesture events the code subscribes to. There is no
// touch screen here, so the events fire only when something raises them.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A touch gesture as passed to the EasyTouch events.
/// </summary>
public class Gesture {
    public int fingerIndex;
    public int touchCount;
    public Vector2 position;
    public float deltaPinch;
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

    public LayerMask nGUILayers;
    public List<Camera> nGUICameras = new List<Camera>();

    void Awake() {
        instance = this;
    }

    void OnDestroy() {
        if (instance == this) instance = null;
    }

    /// <summary>Turns gesture recognition on or off.</summary>
    public static void SetEnabled(bool enable) { _enabled = enable; }

    /// <summary>Number of fingers on the screen.</summary>
    public static int GetTouchCount() { return _enabled ? Input.touchCount : 0; }
}
