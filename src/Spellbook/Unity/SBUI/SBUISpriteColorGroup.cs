using UnityEngine;

namespace Spellbook.Unity.SBUI {
    /// <summary>
    /// Puts its sprite in tint group groupId for a UISpriteColorGroupController above it. The
    /// sprite's colour when it woke is its default, restored when this is disabled.
    /// </summary>
    [RequireComponent(typeof(UISprite))]
    public class SBUISpriteColorGroup : SBUIPropertyGroup<UISprite> {
        private Color _defaultColor;

        /// <summary>
        /// The tinted sprite; falls back to a lookup when asked before Awake has run.
        /// </summary>
        public UISprite sprite {
            get { return target != null ? target : GetComponent<UISprite>(); }
        }

        protected override void OnAwake() {
            if (target) {
                _defaultColor = target.color;
            }
        }

        public override void ResetToDefault() {
            if (target) {
                target.color = _defaultColor;
            }
        }
    }
}
