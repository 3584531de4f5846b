/*
 * Turns NGUI input callbacks on this GameObject into a button's visual states and delegate calls.
 * OnHover, OnPress, OnClick and OnDrag pick a SBUIButtonComponent.State, and SetState pushes it to
 * every entry in components and mirrors Disabled onto the collider and the enabled flag. mState,
 * _isDown, _pressStart and _pressDelta are shared between OnPress and Update. When onLongPress has
 * listeners, Update ends a press held longer than 0.5 seconds of real time and reports it as a
 * long press. An ordinary click reaches DoClick either on release (clickOnPress) or through
 * OnClick, and DoClick runs onClick at most once per frame.
 */
using System;
using System.Collections.Generic;
using TheInfiniteBlack.Unity;
using UnityEngine;

namespace Spellbook.Unity.SBUI {
    public class SBUIButton : MonoBehaviour {
        /// <summary>
        /// Each entry receives every state passed to SetState; when the array is null, SetState
        /// only returns.
        /// </summary>
        public SBUIButtonComponent[] components;

        [NonSerialized]
        protected SBUIButtonComponent.State mState;

        [NonSerialized]
        protected bool mInitDone;

        [HideInInspector]
        public bool clickOnPress = true;

        [HideInInspector]
        public List<EventDelegate> onClick = new List<EventDelegate>();

        /// <summary>
        /// Any entry here turns on long-press timing in OnPress and Update, and a press held past
        /// 0.5 seconds then runs this list instead of onClick.
        /// </summary>
        [HideInInspector]
        public List<EventDelegate> onLongPress = new List<EventDelegate>();

        [HideInInspector]
        public List<EventDelegate> onHoverStart = new List<EventDelegate>();

        [HideInInspector]
        public List<EventDelegate> onHoverEnd = new List<EventDelegate>();

        /// <summary>
        /// First frame on which DoClick may fire again; each click sets it to the current frame
        /// plus one.
        /// </summary>
        private int _lastFrameClicked;
        /// <summary>
        /// Seconds the current press has been held, measured in Update with RealTime; it stays set
        /// after a long press, so OnClick can still refuse the click that follows.
        /// </summary>
        private float _pressDelta;
        /// <summary>
        /// RealTime.time when the press began, recorded only when onLongPress has listeners.
        /// </summary>
        private float _pressStart;
        /// <summary>
        /// True between an accepted press-down and its release; repeated down or up events are
        /// ignored because of it.
        /// </summary>
        private bool _isDown;
        private int _lastDoClickFrame;

        public virtual bool isEnabled {
            get {
                return enabled;
            }
            set {
                // Only a real change of value repaints the components and collider through
                // SetState.
                if (isEnabled != value)
                {
                    SetState(value ? SBUIButtonComponent.State.Normal : SBUIButtonComponent.State.Disabled);
                }
                enabled = value;
            }
        }

        /// <summary>
        /// Returns the first entry whose target is obj, or null when none matches.
        /// </summary>
        public SBUIButtonComponent GetButtonComponentForObject(GameObject obj) {
            for (var i = 0; i < components.Length; i++) {
                if (components[i].target == obj) {
                    return components[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Matches by GameObject name, so when names repeat, the first entry in the array wins.
        /// </summary>
        public SBUIButtonComponent GetButtonComponentForObject(string objectName) {
            for (var i = 0; i < components.Length; i++) {
                if (components[i].target.name == objectName) {
                    return components[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Besides repainting, every state other than Disabled turns the collider and this
        /// component back on, so Hover or Pressed also re-enables a disabled button.
        /// </summary>
        public virtual void SetState(SBUIButtonComponent.State state) {
            if (components == null) {
                return;
            }
            for (var i = 0; i < components.Length; i++) {
                components[i].SetState(state);
            }
            var collider = GetComponent<Collider>();
            if (collider != null) {
                collider.enabled = (state != SBUIButtonComponent.State.Disabled);
            }
            enabled = (state != SBUIButtonComponent.State.Disabled);
        }

        /// <summary>
        /// Overrides must set mInitDone or call this base, or OnInit runs again on every hover and
        /// press.
        /// </summary>
        protected virtual void OnInit() {
            mInitDone = true;
        }

        void Awake() {
            if (!mInitDone) {
                OnInit();
            }
        }

        /// <summary>
        /// Resyncs the look to where input is now: under a controller the selected object counts as
        /// hovered, under a mouse the hovered object does, and any other scheme shows Normal.
        /// </summary>
        protected virtual void OnEnable() {
            if (isEnabled) {
                if (mInitDone) {
                    if (UICamera.currentScheme == UICamera.ControlScheme.Controller) {
                        OnHover(UICamera.selectedObject == gameObject);
                    }
                    else if (UICamera.currentScheme == UICamera.ControlScheme.Mouse) {
                        OnHover(UICamera.hoveredObject == gameObject);
                    }
                    else {
                        SetState(SBUIButtonComponent.State.Normal);
                    }
                }
            }
            else {
                SetState(SBUIButtonComponent.State.Disabled);
            }
            // The collider comes back on whatever the state, undoing OnDisable.
            var collider = GetComponent<Collider>();
            if (collider != null) {
                collider.enabled = true;
            }
            // Press tracking is cleared, so a press cut short by a disable is neither finished as
            // a click nor timed as a long press.
            _pressDelta = 0;
            _pressStart = 0;
            _isDown = false;
        }

        protected virtual void OnDisable() {
            var collider = GetComponent<Collider>();
            if (collider != null) {
                collider.enabled = false;
            }
        }

        /// <summary>
        /// A button saved as disabled shows its Disabled look from its first frame.
        /// </summary>
        void Start() {
            if (!enabled) {
                SetState(SBUIButtonComponent.State.Disabled);
            }
        }

        protected virtual void OnHover(bool isOver) {
            // Touch has no hover, so hover events under the Touch scheme leave the state alone.
            if ((UICamera.currentScheme == UICamera.ControlScheme.Touch) ||
                (!isEnabled)) {
                return;
            }

            if (!mInitDone) {
                OnInit();
            }
            mState = isOver ? SBUIButtonComponent.State.Hover : SBUIButtonComponent.State.Normal;
            SetState(mState);
            // Entering runs onHoverStart and leaving runs onHoverEnd, after the state is painted.
            EventDelegate.Execute(isOver ? onHoverStart : onHoverEnd);
        }

        protected virtual void Update()
        {
            // Example: a press at time 10.0 sets _pressStart; at 10.6 _pressDelta becomes 0.6, so
            // OnPress(false) ends the press as a long press while the finger is still down, and
            // the real release later finds _isDown false and does nothing.
            if (onLongPress.Count > 0 && mState == SBUIButtonComponent.State.Pressed)
            {
                _pressDelta = RealTime.time - _pressStart;
                if (_isDown && _pressDelta > 0.5f)
                {
                    OnPress(false);
                }
            }
        }

        protected virtual void OnPress(bool isDown) {
            if (isEnabled) {
                if (!mInitDone) {
                    OnInit();
                }
                // Down and up are edge-triggered on _isDown, so a second down without an up, or an
                // up without a down, does nothing.
                if ((isDown) && (!_isDown)) {
                    OnPressDown();
                    _isDown = true;
                    if (onLongPress.Count > 0) {
                        _pressStart = RealTime.time;
                        _pressDelta = 0;
                    }
                }
                else if ((!isDown) && (_isDown)) {
                    // A release after 0.5 seconds or more becomes a long press and skips
                    // OnPressUp, so no click follows it.
                    if (onLongPress.Count > 0 && _pressDelta >= 0.5f) {
                        OnMyLongPress();
                    }
                    else {
                        OnPressUp();
                    }
                    _isDown = false;
                    _pressStart = 0;
                }
            }
        }

        protected virtual void OnMyLongPress()
        {
            // The look returns to Normal before onLongPress runs, because the press is over.
            mState = SBUIButtonComponent.State.Normal;
            SetState(mState);
            EventDelegate.Execute(onLongPress);
        }

        protected virtual void OnPressDown() {
            mState = SBUIButtonComponent.State.Pressed;
            SetState(mState);
        }

        protected virtual void OnPressUp() {
            mState = SBUIButtonComponent.State.Normal;
            SetState(mState);
            if (clickOnPress) {
                this.LogD("SBUIButton.OnPress calling DoClick()");
                DoClick();
            }
        }

        /// <summary>
        /// Runs when the touch leaves the button; it repaints Normal and forgets the press, so the
        /// release neither clicks nor long-presses.
        /// </summary>
        protected void CancelPress() {
            SetState(SBUIButtonComponent.State.Normal);
            _isDown = false;
            _pressDelta = 0;
        }

        protected virtual void OnDrag(Vector2 delta) {
            // A drag whose touch is now over another object, or over nothing, cancels the press.
            if (UICamera.currentTouch != null) {
                if ((UICamera.currentTouch.current == null) ||
                    (UICamera.currentTouch.current != gameObject)) {
                    CancelPress();
                }
            }
        }

        protected virtual void OnClick() {
            // Acts only when clickOnPress is false; a press already reported as a long press
            // (delta over 0.5) gets no click.
            if (enabled && !clickOnPress) {
                if (onLongPress.Count > 0 && _pressDelta > 0.5f) {
                    return;
                }
                DoClick();
            }
        }

        protected virtual void DoClick() {
            // Allows one click per frame: a click on frame 100 sets the marker to 101, so a second
            // call on frame 100 is skipped and frame 101 may click again.
            if (_lastFrameClicked <= Time.frameCount) {
                EventDelegate.Execute(onClick);
                _lastFrameClicked = Time.frameCount + 1;                
                // Clearing press tracking here makes the click end the press as well.
                _isDown = false;
                _pressStart = 0;
            }
        }
    }
}
