// Stand-in for the Unity engine: a persistent event set in the inspector (here, listeners added in code).
using System.Collections.Generic;

namespace UnityEngine.Events {
    public delegate void UnityAction();

    /// <summary>
    /// An event without arguments: Invoke calls each listener in the order added.
    /// </summary>
    public class UnityEvent {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) {
            _listeners.Add(call);
        }

        public void Invoke() {
            foreach (var call in _listeners.ToArray()) {
                call();
            }
        }
    }
}
