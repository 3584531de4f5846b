using UnityEngine;

namespace TheInfiniteBlack.Unity {
    /// <summary>
    /// Base for a component with one scene instance, registered when it wakes. Subclasses may hide
    /// Instance with their own accessor over mInstance.
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
        protected static T mInstance;

        public static T Instance {
            get { return mInstance; }
        }

        protected virtual void Awake() {
            mInstance = this as T;
        }

        protected virtual void OnDestroy() {
            if (mInstance == this) {
                mInstance = null;
            }
        }
    }
}
