/*
 * Keeps a button's sprite and label in step with one ButtonState. The state property records each
 * change and marks it, and Update redraws through UpdateButton. The UIToggle drives selection: its
 * change callback, wired in Start, turns the toggle value into Selected or Normal and runs the
 * matching delegate list, while hover only switches between Normal and Hover. Enabling resets the
 * button to Normal and disabling sets it to Disabled, each redrawn at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TheInfiniteBlack.Unity.UI

{
    /// <summary>
    /// Generic toggle button whose look follows a five-state ButtonState; redraw happens in Update
    /// when the state changes.
    /// </summary>
    [RequireComponent(typeof(UIWidget))]
    [RequireComponent(typeof(UIToggle))]
    public class UISelectableButton : MonoBehaviour
    {

        /// <summary>
        /// Each state picks one of the five label colors and one of the five sprite names; no code
        /// in this class sets Pressed, so it appears only when set from outside.
        /// </summary>
        public enum ButtonState
        {
            Normal,
            Pressed,
            Hover,
            Selected,
            Disabled
        }

        public UILabel buttonLabel;
        public Color fontColorNormal;
        public Color fontColorPressed;
        public Color fontColorHover;
        public Color fontColorSelected;
        public Color fontColorDisabled;
        public ButtonState stateEcho; //Outsiders set it for display and we will notice the change later

        [HideInInspector]
        public UISprite target;
        [HideInInspector]
        public string normalSprite;
        [HideInInspector]
        public string pressedSprite;
        [HideInInspector]
        public string hoverSprite;
        [HideInInspector]
        public string selectedSprite;
        [HideInInspector]
        public string disabledSprite;
        [HideInInspector]
        public List<EventDelegate> onSelected;
        [HideInInspector]
        public List<EventDelegate> onDeSelected;

        private ButtonState _state;
        private bool _hasChanged;
        private UIWidget _widget;
        private UIToggle _toggle;

        public ButtonState state
        {
            get { return _state; }
            set
            {
                // Setting the same value is a no-op, so no redraw is queued.
                if (_state == value) return;
                _state = value;

                // Mirrors the new value into stateEcho so that Update sees no difference and does
                // not set it back.
                stateEcho = state;
                _hasChanged = true;
            }
        }

        public void SetState(ButtonState newState)
        {
            state = newState;
        }

        /// <summary>
        /// Changing the toggle value reaches OnToggleChanged through the toggle's onChange list, so
        /// the button's state and its callbacks follow.
        /// </summary>
        public void SetToggleTrue()
        {
            _toggle.value = true;
        }

        public void SetToggleFalse()
        {
            _toggle.value = false;
        }

        public void OnToggleChanged()
        {
            // UIToggle.current is the toggle whose change is being reported, here this button's
            // own toggle through the delegate added in Start.
            state = UIToggle.current.value ? ButtonState.Selected : ButtonState.Normal;
            
            // The callbacks run on every toggle change, even when state already held that value
            // and the setter did nothing.
            if(state == ButtonState.Selected && EventDelegate.IsValid(onSelected))
            {
                EventDelegate.Execute(onSelected);
            }
            else if(state == ButtonState.Normal && EventDelegate.IsValid(onDeSelected))
            {
                EventDelegate.Execute(onDeSelected);
            }
        }

        protected void OnHover(bool isOver)
        {
            // Hover must not replace Selected or Disabled, or a selected button would lose its
            // look on mouse-over.
            if (state == ButtonState.Disabled || state == ButtonState.Selected) return;

            // Leaving the button returns it to Normal, not to whatever state it had before the
            // hover.
            state = isOver ? ButtonState.Hover : ButtonState.Normal;
        }

        protected void OnPress(bool isDown)
        {
            if (state == ButtonState.Disabled || state == ButtonState.Selected) return;
        }

        protected void UpdateLabelColor(UILabel label)
        {
            if (label == null) return;

            switch (state)
            {
                case ButtonState.Normal:
                    label.color = fontColorNormal;
                    break;
                case ButtonState.Hover:
                    label.color = fontColorHover;
                    break;
                case ButtonState.Pressed:
                    label.color = fontColorPressed;
                    break;
                case ButtonState.Selected:
                    label.color = fontColorSelected;
                    break;
                case ButtonState.Disabled:
                    label.color = fontColorDisabled;
                    break;
            }

            label.MakePixelPerfect();
        }

        /// <summary>
        /// This swaps the sprite name for the state, not a color; a null target skips only the
        /// sprite part of a redraw.
        /// </summary>
        protected void UpdateSpriteColor(UISprite sprite)
        {
            if (sprite == null) return;

            switch (state)
            {
                case ButtonState.Normal:
                    sprite.spriteName = normalSprite;
                    break;
                case ButtonState.Hover:
                    sprite.spriteName = hoverSprite;
                    break;
                case ButtonState.Pressed:
                    sprite.spriteName = pressedSprite;
                    break;
                case ButtonState.Selected:
                    sprite.spriteName = selectedSprite;
                    break;
                case ButtonState.Disabled:
                    sprite.spriteName = disabledSprite;
                    break;
            }

            sprite.MakePixelPerfect();
        }

        /// <summary>
        /// Virtual so a subclass can redraw more; it does not clear _hasChanged.
        /// </summary>
        protected virtual void UpdateButton()
        {
                UpdateSpriteColor(target);
                UpdateLabelColor(buttonLabel);
        }

        void Awake()
        {
            // _toggle is fetched here so that Start, OnEnable and OnDisable can use it;
            // RequireComponent makes sure the component exists.
            _toggle = GetComponent<UIToggle>();
            // Lets every button in a group be off, so no option is forced on.
            _toggle.optionCanBeNone = true;
        }

        void Start()
        {
            // Start runs once per component, so OnToggleChanged is wired only once, although
            // OnEnable and OnDisable repeat.
            EventDelegate.Add(_toggle.onChange, OnToggleChanged);
        }

        void OnEnable()
        {
            // The button is redrawn at once instead of waiting for Update, so it never shows the
            // Disabled look left from its last disable.
            state = ButtonState.Normal;

            // The collider is what lets hover and clicks reach the button, so it is switched
            // together with the enabled state.
            if (GetComponent<Collider>() != null)
                GetComponent<Collider>().enabled = true;

            UpdateButton();
        }

        void OnDisable()
        {
            // Forced to Disabled and redrawn before the toggle is cleared, so the hidden button
            // keeps no selection.
            state = ButtonState.Disabled;

            if (GetComponent<Collider>() != null)
                GetComponent<Collider>().enabled = false;

            UpdateButton();

            _toggle.value = false;
        }

        void Update()
        {
            // A state set from outside through stateEcho is taken up here. _hasChanged is never
            // cleared here, so once set the button redraws every frame.
            if (stateEcho != _state) state = stateEcho;
            if (_hasChanged)
            {
                UpdateButton();
            }
        }


    }
}
