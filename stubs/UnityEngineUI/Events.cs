// Stand-in for Unity's UnityEngine.Events (UI package), written for this project from its callers
// and the documented behaviour; not the maker's code.
using System.Collections.Generic;

namespace UnityEngine.Events {
    /// <summary>A callback with no argument.</summary>
    public delegate void UnityAction();

    /// <summary>A callback with one argument.</summary>
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Runtime listeners with no argument, invoked in the order they were added.</summary>
    public class UnityEvent {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) {
            _listeners.Add(call);
        }

        /// <summary>Removes every registration of the same method on the same target.</summary>
        public void RemoveListener(UnityAction call) {
            _listeners.RemoveAll(l => l.Equals(call));
        }

        public void RemoveAllListeners() {
            _listeners.Clear();
        }

        /// <summary>Calls the listeners registered when the call starts.</summary>
        public void Invoke() {
            foreach (var listener in _listeners.ToArray()) {
                listener();
            }
        }
    }

    /// <summary>Runtime listeners with one argument, invoked in the order they were added.</summary>
    public class UnityEvent<T0> {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) {
            _listeners.Add(call);
        }

        /// <summary>Removes every registration of the same method on the same target.</summary>
        public void RemoveListener(UnityAction<T0> call) {
            _listeners.RemoveAll(l => l.Equals(call));
        }

        public void RemoveAllListeners() {
            _listeners.Clear();
        }

        /// <summary>Calls the listeners registered when the call starts.</summary>
        public void Invoke(T0 arg0) {
            foreach (var listener in _listeners.ToArray()) {
                listener(arg0);
            }
        }
    }
}
