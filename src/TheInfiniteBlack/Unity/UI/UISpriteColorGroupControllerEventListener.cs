using UnityEngine;

namespace TheInfiniteBlack.Unity.UI {
    /// <summary>
    /// Tints one colour group of the UISpriteColorGroupController above it for a button's state:
    /// normal, pressed or disabled. Several can sit on one button, one per group.
    /// </summary>
    public class UISpriteColorGroupControllerEventListener : MonoBehaviour {
        public int groupId;
        public Color normal = Color.white;
        public Color pressed = Color.grey;
        public Color disabled = Color.grey;
        public float duration = 0.1f;

        private bool _isEnabled = true;

        public bool isEnabled {
            get { return _isEnabled; }
            set {
                _isEnabled = value;
                SetPressed(false, true);
            }
        }

        /// <summary>
        /// Shows the pressed or the normal colour; immediate skips the fade.
        /// </summary>
        public void SetPressed(bool isPressed, bool immediate) {
            var controller = NGUITools.FindInParents<UISpriteColorGroupController>(gameObject);
            if (controller == null) {
                return;
            }
            var color = !_isEnabled ? disabled : isPressed ? pressed : normal;
            controller.SetColor(groupId, immediate ? 0f : duration, color);
        }
    }
}
