using System;
using UnityEngine;

namespace TheInfiniteBlack.Unity.UI {
    /// <summary>
    /// Sits on the object that gets the NGUI events no widget took, and passes the mouse wheel
    /// turns among them on to onMouseScrollEventHandler (the map zoom).
    /// </summary>
    public class FallthroughNGUIEventHandler : MonoBehaviour {
        /// <summary>
        /// A single listener, assigned rather than added to; null when nothing listens.
        /// </summary>
        public static EventHandler<MouseScrollWheelEventArgs> onMouseScrollEventHandler;

        /// <summary>
        /// NGUI scroll message.
        /// </summary>
        private void OnScroll(float delta) {
            var handler = onMouseScrollEventHandler;
            if (handler != null) {
                handler(this, new MouseScrollWheelEventArgs(delta));
            }
        }
    }
}
