/*
 * Drives one server's toggle button. Initialize binds a ServerStatusInfo, fills the name and stats
 * labels and subscribes to the toggle's change event. Setting the state only marks it dirty;
 * Update then applies the matching sprite and label colours once per change, and demotes Selected
 * to Normal when the toggle is off. A closed server gets a disabled toggle, the Disabled state and
 * zero alpha. Hover and press are ignored while Disabled or Selected, and a press recolours the
 * labels directly without changing state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TheInfiniteBlack.Unity.Login
{
    [RequireComponent(typeof(UIWidget))]
    [RequireComponent(typeof(UIToggle))]
    public class ServerSelectButton : MonoBehaviour
    {
        public enum ButtonState
        {
            Normal,
            Pressed,
            Hover,
            Selected,
            Disabled
        }

        public UILabel nameLabel;
        public UILabel statsLabel;
        public Color serverColor;
        public Color fontColorNormal;
        public Color fontColorPressed;
        public Color fontColorHover;
        public Color fontColorSelected;
        public Color fontColorDisabled;

        /// <summary>
        /// UpdateButton leaves the sprite untouched when this is null.
        /// </summary>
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

        private ButtonState _state;
        /// <summary>
        /// Dirty flag that makes Update reapply visuals once, however many state writes happened in
        /// between.
        /// </summary>
        private bool _hasChanged;
        /// <summary>
        /// Looked up lazily in several places because other components may use the toggle before
        /// this Awake runs.
        /// </summary>
        private UIToggle _toggle;
        private ServerStatusInfo _serverInfo;

        public bool isSelected
        {
            get { return _toggle.value; }
            set { _toggle.value = value; }
        }

        /// <summary>
        /// Requires Initialize first, since _serverInfo is null until then.
        /// </summary>
        public sbyte serverId
        {
            get { return _serverInfo.id; }
        }

        public ServerStatusInfo serverInfo
        {
            get { return _serverInfo; }
        }

        public List<EventDelegate> onToggleChanged
        {
            get
            {
                if (!_toggle) _toggle = GetComponent<UIToggle>();
                return _toggle.onChange;
            }
        }

        public ButtonState state
        {
            get { return _state; }
            // Marks the button dirty even when the value is unchanged, so the visuals are
            // reapplied on the next Update.
            set
            {
                _state = value;
                _hasChanged = true;
            }
        }

        public void Initialize(ServerStatusInfo info)
        {
            if (!_toggle)
                _toggle = GetComponent<UIToggle>();

            _serverInfo = info;
            nameLabel.text = _serverInfo.name;
            statsLabel.text = _serverInfo.statsText;
            EventDelegate.Add(_toggle.onChange, OnToggleChanged);

            // A closed server's toggle is disabled and the widget fully transparent, so it cannot
            // be picked.
            if (info.isOpen == false)
            {
                _toggle.enabled = false;
                state = ButtonState.Disabled;
                GetComponent<UIWidget>().alpha = 0;
            }
            else
            {
                // Matches the state to the toggle's current value, which may already be on.
                state = isSelected ? ButtonState.Selected : ButtonState.Normal;
            }

        }

        public void OnToggleChanged()
        {
            this.LogI(string.Format("{0} - toggle value: {1}",name,_toggle.value));

            state = _toggle.value ? ButtonState.Selected : ButtonState.Normal;
        }

        protected void OnHover(bool isOver)
        {
            // Hover is ignored so the Disabled and Selected looks are not overwritten.
            if (state == ButtonState.Disabled || state == ButtonState.Selected) return;

            state = isOver ? ButtonState.Hover : ButtonState.Normal;
        }

        protected void OnPress(bool isDown)
        {
            if (state == ButtonState.Disabled || state == ButtonState.Selected) return;

            // Press colours are applied straight away and last until the next state change makes
            // UpdateButton recolour the labels.
            nameLabel.color = isDown ? fontColorPressed : fontColorNormal;
            statsLabel.color = isDown ? fontColorPressed : fontColorNormal;
        }

        /// <summary>
        /// Maps each state to its sprite and both label colours, skipping any reference that is
        /// null.
        /// </summary>
        protected void UpdateButton()
        {
            switch (state)
            {
                case ButtonState.Normal:
                    if (target != null)
                    {
                        target.spriteName = normalSprite;
                    }
                    if (nameLabel != null)
                        nameLabel.color = fontColorNormal;
                    if (statsLabel != null)
                        statsLabel.color = fontColorNormal;
                    break;
                case ButtonState.Hover:
                    if (target != null)
                    {
                        target.spriteName = hoverSprite;
                    }
                    if (nameLabel != null)
                        nameLabel.color = fontColorHover;
                    if (statsLabel != null)
                        statsLabel.color = fontColorHover;
                    break;
                case ButtonState.Pressed:
                    if (target != null)
                    {
                        target.spriteName = pressedSprite;
                    }
                    if (nameLabel != null)
                        nameLabel.color = fontColorPressed;
                    if (statsLabel != null)
                        statsLabel.color = fontColorPressed;
                    break;
                case ButtonState.Selected:
                    if (target != null)
                    {
                        target.spriteName = selectedSprite;
                    }
                    if (nameLabel != null)
                        nameLabel.color = fontColorSelected;
                    if (statsLabel != null)
                        statsLabel.color = fontColorSelected;
                    break;
                case ButtonState.Disabled:
                    if (target != null)
                    {
                        target.spriteName = disabledSprite;
                    }
                    if (nameLabel != null)
                        nameLabel.color = fontColorDisabled;
                    if (statsLabel != null)
                        statsLabel.color = fontColorDisabled;
                    break;
            }
        }

        void Awake()
        {
            if (!_toggle)
                _toggle = GetComponent<UIToggle>();
        }

        void OnEnable()
        {
            if (!_toggle)
                _toggle = GetComponent<UIToggle>();

            // Forces a repaint on enable so the visuals match the current state.
            _hasChanged = true;
        }

        void Update()
        {
            //if we became unselected and still have selected state, update as normal
            if (!isSelected && state == ButtonState.Selected)
                state = ButtonState.Normal;

            // Visuals are drawn at most once per frame, and only after a change.
            if (_hasChanged)
            {
                UpdateButton();
                _hasChanged = false;
            }
        }
    }
}
