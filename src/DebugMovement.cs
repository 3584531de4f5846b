/*
 * Records EasyTouch gestures so they can be watched in the inspector, and turns swipe movement
 * into a momentum vector. OnEnable registers the touch handlers and OnDisable and OnDestroy remove
 * them. Each handler passes its Gesture to one of four GestureInfo slots. Update then copies that
 * gesture's current values into the slot's public fields every frame.
 */
using UnityEngine;
using System;

public class DebugMovement : MonoBehaviour
{
    [Serializable]
    public class GestureInfo : IEquatable<GestureInfo>
    {
        private Gesture _gesture;
        public Vector2 touchStartPosition;
        public Vector2 touchPosition;
        public Vector2 normalizedPosition;
        public Vector2 deltaPosition;
        public float actionTime;
        public float deltaTime;
        public float swipeLength;
        public Vector2 swipeVector;

        #region Equality
        /// <summary>
        /// Two infos are equal when their gestures are equal, so two infos that were never
        /// initialized (both gestures null) compare equal.
        /// </summary>
        public bool Equals(GestureInfo other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return Equals(_gesture, other._gesture);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((GestureInfo) obj);
        }

        /// <summary>
        /// Hashes the gesture alone to match Equals, and gives 0 when none is set.
        /// </summary>
        public override int GetHashCode()
        {
            return (_gesture != null ? _gesture.GetHashCode() : 0);
        }
        #endregion

        public void Update()
        {
            // Does nothing until Initialize has stored a gesture; after that, each call re-reads
            // the same Gesture object.
            if(null == _gesture) return;
            touchStartPosition = _gesture.startPosition;
            touchPosition = _gesture.position;
            normalizedPosition = _gesture.NormalizedPosition();
            deltaPosition = _gesture.deltaPosition;
            deltaTime = _gesture.deltaTime;
            actionTime = _gesture.actionTime;
            swipeLength = _gesture.swipeLength;
            swipeVector = _gesture.swipeVector;
        }

        public void Initialize(Gesture gesture)
        {
            _gesture = gesture;
        }
    }

    public Vector3 momentum;
    public float momentumAmount = 35.0f;
    public GestureInfo startTouch, swipeStart, swipe, endSwipe;

    void RegisterTouchHandlers()
    {
        EasyTouch.On_TouchStart += On_TouchStart;
        EasyTouch.On_SwipeStart += On_SwipeStart;
        EasyTouch.On_Swipe += On_Swipe;
        EasyTouch.On_SwipeEnd += On_SwipeEnd;
    }

    void UnRegisterTouchHandlers()
    {
        EasyTouch.On_TouchStart -= On_TouchStart;
        EasyTouch.On_SwipeStart -= On_SwipeStart;
        EasyTouch.On_Swipe -= On_Swipe;
        EasyTouch.On_SwipeEnd -= On_SwipeEnd;
    }

    protected void OnDisable()
    {
        UnRegisterTouchHandlers();
    }

    protected void OnDestroy()
    {
        UnRegisterTouchHandlers();
    }

    #region Gestures

    public void On_TouchStart(Gesture gesture)
    {
        startTouch.Initialize(gesture);
    }

    public void On_SwipeStart(Gesture gesture)
    {
        swipeStart.Initialize(gesture);
    }

    public void On_Swipe(Gesture gesture)
    {
        swipe.Initialize(gesture);
        var gestureDelta = new Vector3(gesture.deltaPosition.x, gesture.deltaPosition.y);
        // Lerping 0.67 of the way toward momentum plus the scaled delta adds 0.67 ×
        // (momentumAmount + 0.01) × delta. With the default 35, a delta of (2, 0) adds about 46.9
        // to x.
        momentum = Vector3.Lerp(momentum, momentum + gestureDelta*(0.01f + momentumAmount), 0.67f);
    }

    public void On_SwipeEnd(Gesture gesture)
    {
        endSwipe.Initialize(gesture);
    }
    #endregion

    #region Update and Related
    protected void Start()
    {

    }

    // Update is called once per frame
    protected void Update()
    {
        // Each slot refreshes from the gesture its handler last stored, so it keeps showing that
        // gesture's values between events.
        startTouch.Update();
        swipeStart.Update();
        swipe.Update();
        endSwipe.Update();
    }

    protected void OnEnable()
    {
        RegisterTouchHandlers();
    }
    #endregion
}
