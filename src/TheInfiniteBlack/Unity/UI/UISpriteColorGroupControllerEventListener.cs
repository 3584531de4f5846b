using UnityEngine;

namespace TheInfiniteBlack.Unity.UI {
    /// <summary>
    /// Tints one colour group of the UISpriteColorGroupController on this object by the button's
    /// state: normal, pressed while pressed, disabled while not enabled. SetPressed can hold the
    /// pressed look until it is set again.
    /// </summary>
    [RequireComponent(typeof(UISpriteColorGroupController))]
    public class UISpriteColorGroupControllerEventListener : MonoBehaviour {
        public int groupId;
        public Color normalColor = Color.white;
        public Color pressedColor = Color.grey;
        public Color disabledColor = Color.grey;

        private bool _isEnabled = true;
        private bool _isHeld;

        public bool isEnabled {
            get { return _isEnabled; }
            set {
                _isEnabled = value;
                Apply(value ? normalColor : disabledColor);
            }
        }

        /// <summary>
        /// Shows the pressed or normal look and enables the button; with hold, presses leave the
        /// look alone until the next SetPressed.
        /// </summary>
        public void SetPressed(bool isPressed, bool hold) {
            _isEnabled = true;
            _isHeld = hold;
            Apply(isPressed ? pressedColor : normalColor);
        }

        private void OnPress(bool isPressed) {
            if (_isEnabled && !_isHeld) {
                Apply(isPressed ? pressedColor : normalColor);
            }
        }

        private void Apply(Color color) {
            GetComponent<UISpriteColorGroupController>().SetColor(groupId, color);
        }
    }
}
