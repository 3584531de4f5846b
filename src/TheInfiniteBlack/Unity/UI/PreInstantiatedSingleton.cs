using UnityEngine;

namespace TheInfiniteBlack.Unity.UI {
    /// <summary>
    /// Base for components placed once in a scene and reached through a static Instance. The
    /// instance is never created on demand: Instance stays null until the placed object wakes, and
    /// is cleared again when that object is destroyed.
    /// </summary>
    public abstract class PreInstantiatedSingleton<T> : MonoBehaviour where T : PreInstantiatedSingleton<T> {
        public static T Instance { get; private set; }

        /// <summary>
        /// Subclasses that override this call base.Awake() first, so Instance is set before their
        /// own setup runs.
        /// </summary>
        protected virtual void Awake() {
            Instance = this as T;
        }

        /// <summary>
        /// Only the registered instance clears Instance, so destroying some other copy leaves it
        /// in place.
        /// </summary>
        protected virtual void OnDestroy() {
            if (Instance == this) {
                Instance = null;
            }
        }
    }
}
