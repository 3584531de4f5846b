/*
 * Drives the sector map's orthographic camera from touch swipes, pinches, the mouse wheel and
 * player location changes. EasyTouch handlers only set gesture flags (_swipeStarted, _swipeEnding,
 * _zoomStarted) and targets (_targetPosition, _targetZoom, _dragMomentum), and LateUpdate eases
 * the camera toward them each frame: zoom first, then finger drag, then the momentum glide after
 * release. Moves made from code go through a SpringMapPosition component on the camera and are
 * refused while any gesture flag is set. Update watches for interaction and, recenterDelay seconds
 * after it stops, clears the flags and springs back to the player's sector. OnEnable must run
 * before the other members, since it finds mapCamera and creates the spring.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

namespace TheInfiniteBlack.Unity.Map
{
    /// <summary>
    /// Controls Sector Map camera input and generates events for SectorMapView based on user touch gestures
    /// </summary>
    /// <remarks>
    /// Scales effective zoom to the sector map camera's orthographic size
    /// </remarks>
    public class SectorMapController : MonoBehaviour
    {
        #region Serialized Data

        /// <summary>
        /// Its scroll callback is not wired through this field; the static
        /// FallthroughNGUIEventHandler.onMouseScrollEventHandler is assigned in OnEnable and
        /// RegisterTouchHandlers.
        /// </summary>
        public FallthroughNGUIEventHandler scrollWhelHandler;

        /// <summary>
        /// Seconds after the last interaction before Update springs the camera back to the player's
        /// sector.
        /// </summary>
        public float recenterDelay = 3f;
        /// <summary>
        /// Passed to the spring as its snapThresholdFactor.
        /// </summary>
        public float recenterSnapFactor = .00001f;
        /// <summary>
        /// Multiplies the wheel delta before it is subtracted from the orthographic size.
        /// </summary>
        public float scrollWheelFactor = 2f;
        /// <summary>
        /// Found in OnEnable as the first child Camera, including inactive ones.
        /// </summary>
        [NonSerialized] public Camera mapCamera;

        public SectorMap map;

        /// <summary>
        /// Copied to the spring's strength in OnEnable, so later changes apply only on the next
        /// enable.
        /// </summary>
        public float springStrength = 10f;
        public float zoomSpeed = 10f;
        public float startingZoom = 3f;
        public float maxZoom = 50f;
        public float minZoom = .5f;
        public float dragSpeed = 10f;
        /// <summary>
        /// Scaled by 0.01 in EasyTouch_On_Swipe, so the default 35 adds 0.35 of each drag delta,
        /// before the 0.67 lerp.
        /// </summary>
        public float dragMomentum = 35f;
        /// <summary>
        /// Doubled while the finger is still down, so momentum decays faster during the drag than
        /// during the glide after release.
        /// </summary>
        public float dampenStrength = 9f;

        #endregion

        /// <summary>
        /// RealTime at which Update recenters; 0 until first armed, and float.MinValue after a
        /// recenter so the `&gt; 0` check stays false until re-armed.
        /// </summary>
        private float _recenterTime = 0;

        /// <summary>
        /// Added to the map camera once and reused across enables; it carries every code-driven
        /// move to a sector.
        /// </summary>
        private SpringMapPosition _mapSpringPosition;
        private bool _cameraWasActive;
        private int _lastMouseWheelFrame;
        private bool _swipeEnding;
        /// <summary>
        /// True from a one-finger swipe start until swipe end; _swipeEnding then stays true while
        /// the released momentum glides.
        /// </summary>
        private bool _swipeStarted;
        /// <summary>
        /// Camera drag momentum, moves in world space using NGUIMath.SpringDampen
        /// </summary>
        private Vector3 _dragMomentum;
        /// <summary>
        /// World space position the map should center on after dragging
        /// </summary>
        private Vector3 _targetPosition;
        /// <summary>
        /// World space from previous touch update
        /// </summary>
        private Vector3 _lastTouchWorldPoint;
        /// <summary>
        /// Orthographic size LateUpdate eases toward while _zoomStarted is set; pinch handlers add
        /// to it, so it is reset to the current size at two-finger start and pinch end.
        /// </summary>
        private float _targetZoom;
        private bool _zoomStarted;
        private bool _mapControlEventsEnabled = true;
        /// <summary>
        /// Keeps only one EnableEasyTouchCoroutine waiting at a time.
        /// </summary>
        private bool _coroutineStarted;

        /// <summary>
        /// Raised when finger index 0 first touches the screen.
        /// </summary>
        public event EventHandler onScrollBegin;
        /// <summary>
        /// Raised on touch up when at most one touch remains.
        /// </summary>
        public event EventHandler onScrollEnd;

        #region Properties

        public bool isCameraActive
        {
            get { return mapCamera.enabled; }
            set { mapCamera.enabled = value; }
        }

        public bool isZooming
        {
            get  { return _zoomStarted; }
        }

        /// <summary>
        /// Coarse detail level from the camera's orthographic size: above 25 up to 50 gives 1,
        /// above 50 gives 2, otherwise 0; for example 30 gives 1, 60 gives 2, and exactly 25 gives
        /// 0.
        /// </summary>
        public int mapCamLodLevel
        {
            get
            {
                if (mapCamera.orthographicSize > 25 && mapCamera.orthographicSize <= 50)
                {
                    return 1;
                }
                else if (mapCamera.orthographicSize > 50)
                {
                    return 2;
                }
                return 0;
            }
        }

        /// <summary>
        /// Disable / enable touch control events (recenter logic still operates if Update is enabled)
        /// </summary>
        /// <remarks>
        /// GetTouchCount is not disabled and state changes are not stopped
        /// </remarks>
        public bool mapControlEventsEnabled
        {
            get { return _mapControlEventsEnabled; }
            set
            {
                // Setting the same value twice does nothing, so no extra coroutine starts.
                if (value == _mapControlEventsEnabled) return;
                _mapControlEventsEnabled = value;
                if (value)
                {
                    // Enabling waits for end of frame, while disabling below is immediate.
                    StartCoroutine(EnableEasyTouchCoroutine());
                }
                else
                {
                    EasyTouch.SetEnabled(false);
                }
            }
        }

        #endregion

        /// <summary>
        /// Turns off NGUI's UICamera components on EasyTouch's registered NGUI cameras so UI
        /// widgets ignore touches during a two-finger gesture.
        /// </summary>
        private void DisableNGUIEvents()
        {
            Debug.Log("DisableNGUIEvents");
            for (int i = 0; i < EasyTouch.instance.nGUICameras.Count; i++)
            {
                var uiCam = EasyTouch.instance.nGUICameras[i].GetComponent<UICamera>();
                if (uiCam)
                {
                    uiCam.enabled = false;
                }
            }
        }

        /// <summary>
        /// Reverses DisableNGUIEvents; called on touch up, two-finger touch up and pinch end, and
        /// also enables each Camera component.
        /// </summary>
        private void EnableNGUIEvents()
        {
            Debug.Log("EnableNGUIEvents");
            for (var i = 0; i < EasyTouch.instance.nGUICameras.Count; i++)
            {
                var uiCam = EasyTouch.instance.nGUICameras[i].GetComponent<UICamera>();
                if (uiCam)
                {
                    uiCam.GetComponent<Camera>().enabled = true;
                    uiCam.enabled = true;
                }
            }
        }

        /// <summary>
        /// Jumps immediately with no spring; only an active finger drag blocks it, not momentum or
        /// zoom.
        /// </summary>
        public void SnapToSector(Sector s)
        {
            if (_swipeStarted) return;
            SnapToSector(s.X, s.Y);
        }

        protected void SnapToSector(int sectorX, int sectorY)
        {
            if (_swipeStarted) return;
            var targetVector3 = map.SectorCoordsToWorldCoords(sectorX, sectorY);
            // Only x and y are taken from the sector, so the camera keeps its own depth.
            mapCamera.transform.position = new Vector3(targetVector3.x, targetVector3.y, mapCamera.transform.position.z);
        }

        public void SnapToEarth()
        {
            SnapToSector(Sector.SolX, Sector.SolY);
        }

        public void ScrollToEarth()
        {
            TranslateToSector(Sector.SolX, Sector.SolY);
        }

        /// <summary>
        /// Springs the camera to the sector; ignored during a drag, momentum glide or zoom so the
        /// spring does not fight the gesture.
        /// </summary>
        public void TranslateToSector(Sector s)
        {
            if (_swipeStarted || _swipeEnding || _zoomStarted) return;
            _mapSpringPosition.target = map.SectorCoordsToWorldCoords(s.X, s.Y);
            _mapSpringPosition.enabled = true;
        }

        public void TranslateToPlayerSector(bool cancelIfTouchActive)
        {
            // Clears the gesture flags first, so the guard in TranslateToSector lets the move
            // through; with cancelIfTouchActive they stay, and an active gesture cancels it.
            if (!cancelIfTouchActive)
            {
                _swipeStarted = false;
                _swipeEnding = false;
                _zoomStarted = false;
            }
            // Sets the map to the player's rift before moving, so the target coordinates belong to
            // the space being shown.
            PreInstantiatedSingleton<SectorMap>.Instance.riftSpace = TibProxy.gameState.MyLoc.Rift;
            TranslateToSector(TibProxy.gameState.MyLoc);
        }

        /// <summary>
        /// Moves the zoom target 10% of the current size per unit of sensitivity, floored at
        /// minZoom; size 10 with sensitivity 1 gives a target of 9, then LateUpdate eases toward
        /// it.
        /// </summary>
        public void ZoomIn(float sencitivity)
        {
            _zoomStarted = true;
            _targetZoom = mapCamera.orthographicSize - (mapCamera.orthographicSize * .1f) * sencitivity;
            if (_targetZoom < minZoom) _targetZoom = minZoom;
            
        }
        
        /// <summary>
        /// Stops easing and keeps whatever size the camera has reached.
        /// </summary>
        public void ZoomEnd()
        {
            _zoomStarted = false;
            _targetZoom = mapCamera.orthographicSize;
        }

        /// <summary>
        /// Mirror of ZoomIn: size 10 with sensitivity 2 gives a target of 12, capped at maxZoom.
        /// </summary>
        public void ZoomOut(float sencitivity)
        {
            _zoomStarted = true;
            _targetZoom = mapCamera.orthographicSize + (mapCamera.orthographicSize*.1f)*sencitivity;
            if (_targetZoom > maxZoom) _targetZoom = maxZoom;
        }

        protected void TranslateToSector(int sectorX, int sectorY)
        {
            if (_swipeStarted || _swipeEnding || _zoomStarted) return;
            _mapSpringPosition.target = map.SectorCoordsToWorldCoords(sectorX, sectorY);
            _mapSpringPosition.enabled = true;
        }


        #region Eventhandlers

        

        /// <summary>
        /// Wheel zoom is applied directly, not eased; the spring is switched off first so a
        /// recenter does not move the camera meanwhile.
        /// </summary>
        void FallthroughNGUIEventHandler_onMouseScrollDelegate(object sender, MouseScrollWheelEventArgs e)
        {
            _mapSpringPosition.enabled = false;

            // Recorded so Update and the location handler treat this frame as user interaction.
            _lastMouseWheelFrame = Time.frameCount;

            var sf = e.delta*scrollWheelFactor; 
            
            // A zero delta leaves the size alone; otherwise positive deltas shrink the size (zoom
            // in), e.g. delta 1 × factor 2 on size 10 gives 8, clamped to minZoom..maxZoom.
            if (sf > 0 || sf < 0)
            {
                mapCamera.orthographicSize = Mathf.Clamp(mapCamera.orthographicSize - sf, minZoom, maxZoom);
            }
        }

        /// <summary>
        /// Location Changed Recenter Event
        /// </summary>
        private void TibProxy_onLocationChangedEvent(object sender, LocationChangedEventArgs e)
        {
            // Skips the recenter while the camera is off, during the recenterDelay window after
            // interaction, or while any finger, gesture or same-frame wheel scroll is active.
            if (mapCamera == null || !mapCamera.enabled ||
                _recenterTime > RealTime.time ||
                EasyTouch.GetTouchCount() > 0 || _swipeStarted || _swipeEnding || _zoomStarted || _lastMouseWheelFrame == Time.frameCount) return;
            PreInstantiatedSingleton<SectorMap>.Instance.riftSpace = TibProxy.gameState.MyLoc.Rift;
            TranslateToSector(TibProxy.gameState.MyLoc);
        }

        #region Gesture Handlers

        /// <summary>
        /// Each handler is removed before being added, so a repeated OnEnable leaves exactly one
        /// subscription; the scroll handler is assigned, replacing any other listener.
        /// </summary>
        private void RegisterTouchHandlers()
        {
            EasyTouch.On_TouchStart -= EasyTouch_On_TouchStart;
            EasyTouch.On_TouchStart += EasyTouch_On_TouchStart;

            EasyTouch.On_TouchUp -= EasyTouch_On_TouchUp;
            EasyTouch.On_TouchUp += EasyTouch_On_TouchUp;

            EasyTouch.On_SwipeStart -= EasyTouch_On_SwipeStart;
            EasyTouch.On_SwipeStart += EasyTouch_On_SwipeStart;

            EasyTouch.On_Swipe -= EasyTouch_On_Swipe;
            EasyTouch.On_Swipe += EasyTouch_On_Swipe;

            EasyTouch.On_SwipeEnd -= EasyTouch_On_SwipeEnd;
            EasyTouch.On_SwipeEnd += EasyTouch_On_SwipeEnd;


            EasyTouch.On_SimpleTap -= EasyTouch_On_SimpleTap;
            EasyTouch.On_SimpleTap += EasyTouch_On_SimpleTap;

            EasyTouch.On_TouchStart2Fingers -= EasyTouch_On_TouchStart2Fingers;
            EasyTouch.On_TouchStart2Fingers += EasyTouch_On_TouchStart2Fingers;

            EasyTouch.On_TouchUp2Fingers -= EasyTouch_On_TouchUp2Fingers;
            EasyTouch.On_TouchUp2Fingers += EasyTouch_On_TouchUp2Fingers;

            EasyTouch.On_PinchIn -= EasyTouch_On_PinchIn;
            EasyTouch.On_PinchIn += EasyTouch_On_PinchIn;

            EasyTouch.On_PinchOut -= EasyTouch_On_PinchOut;
            EasyTouch.On_PinchOut += EasyTouch_On_PinchOut;

            EasyTouch.On_PinchEnd -= EasyTouch_On_PinchEnd;
            EasyTouch.On_PinchEnd += EasyTouch_On_PinchEnd;

            FallthroughNGUIEventHandler.onMouseScrollEventHandler = FallthroughNGUIEventHandler_onMouseScrollDelegate;
        }

        



        private void UnregisterTouchHandlers()
        {
            EasyTouch.On_TouchStart -= EasyTouch_On_TouchStart;
            EasyTouch.On_TouchUp -= EasyTouch_On_TouchUp;
            EasyTouch.On_SwipeStart -= EasyTouch_On_SwipeStart;
            EasyTouch.On_Swipe -= EasyTouch_On_Swipe;
            EasyTouch.On_SwipeEnd -= EasyTouch_On_SwipeEnd;
            EasyTouch.On_SimpleTap -= EasyTouch_On_SimpleTap;
            EasyTouch.On_TouchStart2Fingers -= EasyTouch_On_TouchStart2Fingers;
            EasyTouch.On_TouchUp2Fingers -= EasyTouch_On_TouchUp2Fingers;
            EasyTouch.On_PinchIn -= EasyTouch_On_PinchIn;
            EasyTouch.On_PinchOut -= EasyTouch_On_PinchOut;
            EasyTouch.On_PinchEnd -= EasyTouch_On_PinchEnd;

            FallthroughNGUIEventHandler.onMouseScrollEventHandler = null;
        }

        /// <summary>
        /// 1 or 2 fingers touch
        /// *Does not trigger on 2nd finger
        /// *Does not trigger on screen after swipe ends
        /// </summary>
        private void EasyTouch_On_TouchStart(Gesture gesture)
        {
            Debug.Log("SectorMapController - TouchStart: " + gesture.fingerIndex);
            // Only the first finger starts a scroll, so a second finger does not raise
            // onScrollBegin again.
            if (gesture.fingerIndex != 0) return;

            if (onScrollBegin != null)
            {
                onScrollBegin(this, new EventArgs());
            }


        }

        /// <summary>
        /// All fingers Released
        /// </summary>
        private void EasyTouch_On_TouchUp(Gesture gesture)
        {
            Debug.Log("SectorMapController - TouchUp");
            // Ignored while another finger is still down, so NGUI stays off and onScrollEnd waits
            // for the last release.
            if (gesture.touchCount > 1) return;
            EnableNGUIEvents();

            if (onScrollEnd != null)
            {
                onScrollEnd(this, new EventArgs());
            }
        }

        private void EasyTouch_On_TouchUp2Fingers(Gesture gesture)
        {
            Debug.Log("SectorMapController - TouchUp2Fingers");
            EnableNGUIEvents();
        }

        /// <summary>
        /// A single finger its the screen
        /// Can fire after a PinchEnd
        /// </summary>
        private void EasyTouch_On_SwipeStart(Gesture gesture)
        {
            // A drag starts only with a single finger; momentum is zeroed and the target is taken
            // from the camera's current position.
            if (gesture.fingerIndex != 0 || gesture.touchCount > 1) return;

            _swipeStarted = true;
            _swipeEnding = false;
            _dragMomentum = Vector3.zero;
            _targetPosition = mapCamera.transform.position;
            // Screen position is scaled by the ratio of the map camera's size to the main camera's
            // and then converted with the main camera, giving a point in the map camera's world
            // scale.
            var camsizeratio = mapCamera.orthographicSize/Camera.main.orthographicSize;
            var pos = new Vector3(gesture.position.x*camsizeratio, gesture.position.y*camsizeratio, 0);
            _lastTouchWorldPoint = Camera.main.ScreenToWorldPoint(pos);

        }

        /// <summary>
        /// Swipe movement
        /// </summary>
        private void EasyTouch_On_Swipe(Gesture gesture)
        {
            if (gesture.fingerIndex != 0 || gesture.touchCount > 1 || !_swipeStarted) return;
            var camsizeratio = mapCamera.orthographicSize/Camera.main.orthographicSize;
            var pos = new Vector3(gesture.position.x*camsizeratio, gesture.position.y*camsizeratio, 0);
            Vector3 worldPoint = Camera.main.ScreenToWorldPoint(pos);
            // Previous point minus current, so the camera moves opposite to the finger and the map
            // appears to follow it.
            Vector3 delta = _lastTouchWorldPoint - worldPoint;
            _lastTouchWorldPoint = worldPoint;
            _targetPosition = _targetPosition + delta;
            // Lerping by 0.67 adds about 0.67 × 0.35 ≈ 0.23 of each delta with the default
            // dragMomentum, smoothing spikes from single frames.
            _dragMomentum = Vector3.Lerp(_dragMomentum, _dragMomentum + delta * (0.01f * dragMomentum), 0.67f);
        }

        /// <summary>
        /// Swipe finished
        /// </summary>
        private void EasyTouch_On_SwipeEnd(Gesture gesture)
        {
            // Hands over to the glide in LateUpdate, which runs until momentum decays.
            if (gesture.fingerIndex != 0 || gesture.touchCount > 1 || !_swipeStarted) return;
            
            _swipeStarted = false;
            _swipeEnding = true;
        }

        /// <summary>
        /// Single touch on map
        /// </summary>
        private void EasyTouch_On_SimpleTap(Gesture gesture)
        {
            try
            {
                if (TibProxy.gameState == null) return;
                if (TibProxy.gameState.Course == null) return;
                // Converts the tap with the map camera directly, unlike the swipe handlers, then
                // maps the world point to sector coordinates.
                var vec3 = mapCamera.ScreenToWorldPoint(gesture.position);
                int x, y;
                map.WorldCoordsToSectorCoords(vec3, out x, out y);
                // Both coordinates are passed with 1 added.
                TibProxy.gameState.Course.Set(x + 1, y + 1);
            }
            catch (Exception e)
            {
                // Any failure is logged and swallowed so the tap never throws into EasyTouch.
                Debug.Log(String.Format("EasyTouch_On_SimpleTap Exception: {0}\n{1}", e.Message, e.StackTrace));
            }


        }

        /// <summary>
        /// 2 fingers down
        /// </summary>
        private void EasyTouch_On_TouchStart2Fingers(Gesture gesture)
        {
            // If NGUI already holds a pressed widget under the current touch, the two-finger
            // gesture is left to the UI.
            if (UICamera.currentTouch != null && UICamera.currentTouch.pressed != null)
            {
                return;
            }
            Debug.Log("SectorMapController - TouchStart2Fingers");
            // Cancels any one-finger drag and its momentum, and syncs the zoom target to the
            // current size so pinch deltas accumulate from where the camera is now.
            _targetPosition = mapCamera.transform.position;
            _swipeStarted = false;
            _swipeEnding = false;
            _dragMomentum = Vector3.zero;
            _targetZoom = mapCamera.orthographicSize;
            DisableNGUIEvents();
        }

        /// <summary>
        /// 2 finger pinch going inwards
        /// </summary>
        private void EasyTouch_On_PinchIn(Gesture gesture)
        {
            _zoomStarted = true;
            // Pinching in grows the size (zooms out) by 1% of the current size per unit of
            // deltaPinch; size 10 with deltaPinch 20 adds 2, capped at maxZoom.
            _targetZoom = _targetZoom + (gesture.deltaPinch * (mapCamera.orthographicSize * .01f));
            if (_targetZoom > maxZoom) _targetZoom = maxZoom;
        }

        /// <summary>
        /// 2 finger pinch going outwards
        /// </summary>
        private void EasyTouch_On_PinchOut(Gesture gesture)
        {
            _zoomStarted = true;
            // Pinching out shrinks the size by the same rule, floored at minZoom.
            _targetZoom = _targetZoom - (gesture.deltaPinch * (mapCamera.orthographicSize * .01f));
            if (_targetZoom < minZoom) _targetZoom = minZoom;
        }

        private void EasyTouch_On_PinchEnd(Gesture gesture)
        {
            EnableNGUIEvents();
            // Freezes the zoom at the size reached instead of finishing the ease.
            _zoomStarted = false;
            _targetZoom = mapCamera.orthographicSize;
        }



        #endregion

        #endregion


        private void OnEnable()
        {
            // The map camera is the child camera; nothing else assigns this non-serialized field.
            mapCamera = GetComponentInChildren<Camera>(true);

            TibProxy.Instance.onLocationChangedEvent -= TibProxy_onLocationChangedEvent;
            TibProxy.Instance.onLocationChangedEvent += TibProxy_onLocationChangedEvent;

            // Every enable restarts at startingZoom.
            mapCamera.orthographicSize = startingZoom;
            if (!_mapSpringPosition)
            {
                _mapSpringPosition = mapCamera.gameObject.AddComponent<SpringMapPosition>();
            }
            _mapSpringPosition.strength = springStrength;
            // The spring stays off until TranslateToSector sets a target.
            _mapSpringPosition.enabled = false;
            _mapSpringPosition.worldSpace = true;
            _mapSpringPosition.ignoreTimeScale = true;
            _mapSpringPosition.snapThresholdFactor = recenterSnapFactor;

            FallthroughNGUIEventHandler.onMouseScrollEventHandler = FallthroughNGUIEventHandler_onMouseScrollDelegate;

            RegisterTouchHandlers();
        }

        void OnDisable()
        {
            // Mirrors OnEnable, and also switches off the keyboard map controller if one exists.
            TibProxy.Instance.onLocationChangedEvent -= TibProxy_onLocationChangedEvent;
            if (null != PreInstantiatedSingleton<KeyboardMapController>.Instance)
            {
                PreInstantiatedSingleton<KeyboardMapController>.Instance.isEnabled = false;
            }
            _mapSpringPosition.enabled = false;

            FallthroughNGUIEventHandler.onMouseScrollEventHandler = null;
            UnregisterTouchHandlers();
        }

        // Update is called once per frame
        void Update()
        {
            // While the camera is off the recenter timer is not advanced or checked.
            if (!isCameraActive)
            {
                _cameraWasActive = false;
                return;
            }

            if (!_cameraWasActive)
            {
                _cameraWasActive = true;
            }

            // A held finger combined with any gesture or wheel activity stops a running recenter
            // and pushes the recenter time recenterDelay seconds ahead, so it fires that long
            // after the interaction ends.
            if (EasyTouch.GetTouchCount() > 0 &&
                (_swipeStarted || _swipeEnding || _zoomStarted || _lastMouseWheelFrame == Time.frameCount))
            {
                //stop script if active
                if (_mapSpringPosition.enabled)
                {
                    _mapSpringPosition.enabled = false;
                }
                _recenterTime = RealTime.time + recenterDelay;
            }
            else if (_recenterTime > 0 && RealTime.time >= _recenterTime)
            {
                // If the map shows a different rift from the player's, the universe view is
                // toggled before springing back.
                if (PreInstantiatedSingleton<SectorMap>.Instance.riftSpace != TibProxy.gameState.MyLoc.Rift)
                {
                    PreInstantiatedSingleton<SectorMap>.Instance.ToggleUniverseView();
                }
                // The gesture flags are cleared first, since TranslateToSector refuses to move
                // while any is set.
                _dragMomentum = Vector3.zero;
                _swipeEnding = false;
                _swipeStarted = false;
                _zoomStarted = false;
                TranslateToSector(TibProxy.gameState.MyLoc);
                _recenterTime = float.MinValue;
            }

            // While the map shows another rift and no recenter is pending, a recenter is armed
            // recenterDelay seconds out, so the view returns to the player's rift.
            if (PreInstantiatedSingleton<SectorMap>.Instance.riftSpace != TibProxy.gameState.MyLoc.Rift &&
                _recenterTime <= RealTime.time)
            {
                _recenterTime = RealTime.time + recenterDelay;
            }
        }

        void LateUpdate()
        {
            var dt = RealTime.deltaTime;
            // Only one motion runs per frame: zoom takes precedence over drag, and drag over the
            // glide.
            if (_zoomStarted)
            {
                mapCamera.orthographicSize = NGUIMath.SpringLerp(mapCamera.orthographicSize, _targetZoom, zoomSpeed, dt);

                // Snaps to the target once within 0.01 because the spring only approaches it.
                if (Mathf.Abs(mapCamera.orthographicSize - _targetZoom) <= 0.01f)
                {
                    mapCamera.orthographicSize = _targetZoom;
                    _zoomStarted = false;
                }
            }
            else if (_swipeStarted)
            {
                mapCamera.transform.position = NGUIMath.SpringLerp(mapCamera.transform.position, _targetPosition, dragSpeed, dt);
                NGUIMath.SpringDampen(ref _dragMomentum, dampenStrength * 2, dt);
            }
            else if (_swipeEnding)
            {
                if (_dragMomentum.magnitude > 0.001f)
                {
                    // Each frame the decayed momentum is added to the target and the camera
                    // springs after it; below 0.001 the glide stops.
                    Vector3 offset = NGUIMath.SpringDampen(ref _dragMomentum, dampenStrength, dt);
                    _targetPosition = _targetPosition + offset;
                    mapCamera.transform.position = NGUIMath.SpringLerp(mapCamera.transform.position, _targetPosition, dragSpeed, dt);    
                }
                else
                {
                    _dragMomentum = Vector3.zero;
                    _swipeEnding = false;
                }
            }
        }

        /// <summary>
        /// Waits until end of frame, then enables EasyTouch only if the property is still true, so
        /// disabling in between wins.
        /// </summary>
        private IEnumerator EnableEasyTouchCoroutine()
        {
            if (_coroutineStarted) yield break;
            _coroutineStarted = true;
            yield return new WaitForEndOfFrame();
            if (_mapControlEventsEnabled)
            {
                EasyTouch.SetEnabled(true);
            }
            _coroutineStarted = false;
        }
    }
}
