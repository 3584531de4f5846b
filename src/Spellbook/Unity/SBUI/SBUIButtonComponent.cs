/*
 * Describes one visual part of a button: a target GameObject plus the color and optional sprite
 * name to show in each of four states. SetState finds a UIWidget on the target and sets its color
 * from the matching state. It swaps the sprite only when the widget is a UISprite and that state
 * names a sprite.
 */
using System;
using UnityEngine;

namespace Spellbook.Unity.SBUI {
    [Serializable]
    public class SBUIButtonComponentVisualState {
        public Color color;
        /// <summary>
        /// Null or empty keeps whatever sprite the widget already shows.
        /// </summary>
        public string sprite;
    }

    [Serializable]
    public class SBUIButtonComponent {
        public enum State {
            Normal,
            Hover,
            Pressed,
            Disabled,
        }

        public GameObject target;
        public SBUIButtonComponentVisualState normal;
        public SBUIButtonComponentVisualState pressed;
        public SBUIButtonComponentVisualState hover;
        public SBUIButtonComponentVisualState disabled;

        public void SetState(State state) {
            // Unity's bool test on target is false for null and for destroyed objects, so a
            // missing target leaves the look unchanged.
            if (!target) {
                return;
            }
            // Targets without a UIWidget are skipped silently.
            var widget = target.GetComponent<UIWidget>();
            if (widget == null) {
                return;
            }
            var sprite = widget as UISprite;
            switch (state) {
                case State.Normal:
                    widget.color = normal.color;
                    if ((sprite != null) && !string.IsNullOrEmpty(normal.sprite)) {
                        sprite.spriteName = normal.sprite;
                    }
                    break;

                case State.Pressed:
                    widget.color = pressed.color;
                    if ((sprite != null) && !string.IsNullOrEmpty(pressed.sprite)) {
                        sprite.spriteName = pressed.sprite;
                    }
                    break;

                case State.Hover:
                    widget.color = hover.color;
                    if ((sprite != null) && !string.IsNullOrEmpty(hover.sprite)) {
                        sprite.spriteName = hover.sprite;
                    }
                    break;

                case State.Disabled:
                    widget.color = disabled.color;
                    if ((sprite != null) && !string.IsNullOrEmpty(disabled.sprite)) {
                        sprite.spriteName = disabled.sprite;
                    }
                    break;
            }
        }
    }
}
