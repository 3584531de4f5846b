using System.Collections.Generic;
using UnityEngine;

namespace TheInfiniteBlack.Unity.UI {
    /// <summary>
    /// Keeps the depths the widgets under this object had when it woke, so they can be put back
    /// after something raised them.
    /// </summary>
    public class UIWidgetDepthGroupController : MonoBehaviour {
        private readonly Dictionary<UIWidget, int> _baseDepths = new Dictionary<UIWidget, int>();

        private void Awake() {
            foreach (var widget in GetComponentsInChildren<UIWidget>(true)) {
                _baseDepths[widget] = widget.depth;
            }
        }

        /// <summary>
        /// Puts every widget back at the depth it had on wake.
        /// </summary>
        public void SetToBase() {
            foreach (var pair in _baseDepths) {
                if (pair.Key) {
                    pair.Key.depth = pair.Value;
                }
            }
        }
    }
}
