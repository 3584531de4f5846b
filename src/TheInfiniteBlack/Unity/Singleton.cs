using UnityEngine;

namespace TheInfiniteBlack.Unity {
    /// <summary>
    /// Base for a component with one scene instance, registered when it wakes. Subclasses give
    /// their own Instance accessor over mInstance.
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
        protected static T mInstance;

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
