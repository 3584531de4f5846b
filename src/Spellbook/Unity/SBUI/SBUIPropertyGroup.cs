/*
 * Base for a component that caches a widget of type T from its own GameObject and, while
 * defaultOnDisable is set, puts that widget back to defaults when disabled.
 */
using UnityEngine;

namespace Spellbook.Unity.SBUI {
    public abstract class SBUIPropertyGroup<T> : MonoBehaviour where T : UIWidget {
        public int groupId;
        public T target {
            get;
            private set;
        }

        public bool defaultOnDisable = true;

        // Use this for initialization
        protected virtual void OnAwake() { }

        public abstract void ResetToDefault();

        void Awake() {
            // target is filled before OnAwake runs, and stays null if the object has no T.
            target = GetComponent<T>();
            OnAwake();
        }

        void OnDisable() {
            if (defaultOnDisable) {
                ResetToDefault();
            }
        }
    }
}
