using System;

namespace TheInfiniteBlack.Unity.UI {
    /// <summary>
    /// A mouse wheel turn that no widget took; delta is NGUI's scroll amount, positive when
    /// scrolling up.
    /// </summary>
    public class MouseScrollWheelEventArgs : EventArgs {
        public MouseScrollWheelEventArgs(float delta) {
            this.delta = delta;
        }

        public float delta { get; private set; }
    }
}
