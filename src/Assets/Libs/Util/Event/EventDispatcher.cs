using System;
using System.Collections.Generic;

namespace Assets.Libs.Util.Event {
    /// <summary>
    /// Events by name, with no argument or with one to three typed arguments. A name can have several
    /// listeners, called in the order they were added; a trigger only reaches listeners of the same
    /// argument types. Removing a listener that is not there, or triggering a name nobody listens to,
    /// does nothing. Listeners may add or remove listeners while a trigger runs: the trigger goes on
    /// over the listeners it started with, skipping those removed meanwhile.
    /// </summary>
    public static class EventDispatcher {
        private static readonly Dictionary<string, List<Delegate>> _listeners = new Dictionary<string, List<Delegate>>();

        public static void AddEventListener(string eventName, Action listener) {
            Add(eventName, listener);
        }

        public static void AddEventListener<T>(string eventName, Action<T> listener) {
            Add(eventName, listener);
        }

        public static void AddEventListener<T1, T2>(string eventName, Action<T1, T2> listener) {
            Add(eventName, listener);
        }

        public static void AddEventListener<T1, T2, T3>(string eventName, Action<T1, T2, T3> listener) {
            Add(eventName, listener);
        }

        public static void RemoveEventListener(string eventName, Action listener) {
            Remove(eventName, listener);
        }

        public static void RemoveEventListener<T>(string eventName, Action<T> listener) {
            Remove(eventName, listener);
        }

        public static void RemoveEventListener<T1, T2>(string eventName, Action<T1, T2> listener) {
            Remove(eventName, listener);
        }

        public static void RemoveEventListener<T1, T2, T3>(string eventName, Action<T1, T2, T3> listener) {
            Remove(eventName, listener);
        }

        public static void TriggerEvent(string eventName) {
            foreach (Delegate listener in Snapshot(eventName)) {
                if (listener is Action action && IsListening(eventName, listener)) {
                    action();
                }
            }
        }

        public static void TriggerEvent<T>(string eventName, T arg) {
            foreach (Delegate listener in Snapshot(eventName)) {
                if (listener is Action<T> action && IsListening(eventName, listener)) {
                    action(arg);
                }
            }
        }

        public static void TriggerEvent<T1, T2>(string eventName, T1 arg1, T2 arg2) {
            foreach (Delegate listener in Snapshot(eventName)) {
                if (listener is Action<T1, T2> action && IsListening(eventName, listener)) {
                    action(arg1, arg2);
                }
            }
        }

        public static void TriggerEvent<T1, T2, T3>(string eventName, T1 arg1, T2 arg2, T3 arg3) {
            foreach (Delegate listener in Snapshot(eventName)) {
                if (listener is Action<T1, T2, T3> action && IsListening(eventName, listener)) {
                    action(arg1, arg2, arg3);
                }
            }
        }

        private static void Add(string eventName, Delegate listener) {
            if (!_listeners.TryGetValue(eventName, out List<Delegate> list)) {
                list = new List<Delegate>();
                _listeners[eventName] = list;
            }
            list.Add(listener);
        }

        private static void Remove(string eventName, Delegate listener) {
            if (!_listeners.TryGetValue(eventName, out List<Delegate> list)) {
                return;
            }
            list.Remove(listener);
            if (list.Count == 0) {
                _listeners.Remove(eventName);
            }
        }

        private static Delegate[] Snapshot(string eventName) {
            return _listeners.TryGetValue(eventName, out List<Delegate> list) ? list.ToArray() : Array.Empty<Delegate>();
        }

        private static bool IsListening(string eventName, Delegate listener) {
            return _listeners.TryGetValue(eventName, out List<Delegate> list) && list.Contains(listener);
        }
    }
}
