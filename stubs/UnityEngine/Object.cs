// Stand-in for Unity's engine (UnityEngine), written for this project; it is not Unity's code.
// The object model: Object, Component, Behaviour, MonoBehaviour, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    /// <summary>Base of every engine object; a destroyed object compares equal to null.</summary>
    public class Object {
        private static int _nextId;
        private readonly int _id = System.Threading.Interlocked.Increment(ref _nextId);
        internal bool _destroyed;
        private string _name = "";

        /// <summary>The object's name; a component's is its GameObject's.</summary>
        public string name {
            get => this is Component c && !ReferenceEquals(c._gameObject, null) ? c._gameObject.name : _name;
            set {
                if (this is Component c && !ReferenceEquals(c._gameObject, null)) {
                    c._gameObject.name = value;
                } else {
                    _name = value ?? "";
                }
            }
        }

        public override int GetHashCode() => _id;

        public override bool Equals(object other) => other == null ? _destroyed : ReferenceEquals(this, other);

        public override string ToString() => name + " (" + GetType().FullName + ")";

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;

        public static bool operator ==(Object a, Object b) {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        /// <summary>Destroys the object at the end of the running frame (at once outside a frame), or after <paramref name="t"/> seconds of game time.</summary>
        public static void Destroy(Object obj, float t = 0f) {
            if (IsNull(obj)) {
                return;
            }
            EngineHost.ScheduleDestroy(obj, t);
        }

        internal virtual void DestroyNow() {
            _destroyed = true;
        }

        /// <summary>Keeps the root object of <paramref name="target"/> alive across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target) {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) {
                // For an object that has a parent, this stub marks that object's topmost root as
                // kept. Unity expects a root object or a component on one, and logs a warning
                // otherwise.
                go.transform.root.gameObject._dontDestroy = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

        /// <summary>
        /// The instantiateInWorldSpace argument is ignored here, so this overload clones just as
        /// the two-argument one does. In Unity, false keeps the original's local position and
        /// rotation relative to the new parent, and true keeps its world ones.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object =>
            (T)Instantiate((Object)original, parent);

        public static Object Instantiate(Object original) => Instantiate(original, null);

        public static Object Instantiate(Object original, Transform parent) {
            if (IsNull(original)) {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is GameObject go) {
                return Cloner.Clone(go, parent);
            }
            if (original is Component c) {
                var clone = Cloner.Clone(c.gameObject, parent);
                return clone.GetComponent(c.GetType());
            }
            var copy = (Object)Cloner.CreateInstance(original.GetType());
            Cloner.CopyFields(original, copy, null);
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }

    /// <summary>What is attached to a GameObject.</summary>
    public class Component : Object {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;

        public Transform transform => _gameObject?.transform;

        public T GetComponent<T>() => _gameObject.GetComponent<T>();

        public Component GetComponent(Type type) => _gameObject.GetComponent(type);

        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);

        internal override void DestroyNow() {
            if (_destroyed) {
                return;
            }
            if (this is Transform && _gameObject != null && !_gameObject._destroyed) {
                _gameObject.DestroyNow();
                return;
            }
            (this as MonoBehaviour)?.OnDestroyed();
            base.DestroyNow();
            _gameObject?.ComponentList.Remove(this);
        }
    }

    /// <summary>A component that can be enabled and disabled.</summary>
    public class Behaviour : Component {
        internal bool _enabled = true;

        public bool enabled {
            get => _enabled;
            // Setting this only flips the flag: this stub sends no OnEnable or OnDisable message,
            // whereas Unity calls those on the script whenever the enabled state changes.
            set => _enabled = value;
        }

        public bool isActiveAndEnabled => _enabled && _gameObject != null && _gameObject.activeInHierarchy;
    }

    /// <summary>
    /// A script. Its messages (Awake, Start, Update, OnDestroy) are found by name at any
    /// access level; an IEnumerator Start runs as a coroutine.
    /// </summary>
    public class MonoBehaviour : Behaviour {
        internal enum Message { Awake, Start, Update, OnDestroy }

        private static readonly Dictionary<Type, MethodInfo[]> Messages = new Dictionary<Type, MethodInfo[]>();
        internal bool _awoken;
        internal bool _started;
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

        private static MethodInfo[] MessagesOf(Type type) {
            if (!Messages.TryGetValue(type, out var methods)) {
                var names = Enum.GetNames(typeof(Message));
                methods = new MethodInfo[names.Length];
                for (int i = 0; i < names.Length; i++) {
                    for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
                        var m = t.GetMethod(names[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                            null, Type.EmptyTypes, null);
                        if (m != null) {
                            methods[i] = m;
                            break;
                        }
                    }
                }
                Messages[type] = methods;
            }
            return methods;
        }

        /// <summary>Calls the message if the script has it; an exception is logged, as Unity does, and the loop goes on.</summary>
        internal void SendMessage(Message message) {
            var m = MessagesOf(GetType())[(int)message];
            if (m == null) {
                return;
            }
            try {
                var result = m.Invoke(this, null);
                if (result is IEnumerator routine) {
                    StartCoroutine(routine);
                }
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal void OnDestroyed() {
            if (_awoken) {
                SendMessage(Message.OnDestroy);
            }
            StopAllCoroutines();
        }

        public Coroutine StartCoroutine(IEnumerator routine) {
            if (routine == null) {
                throw new NullReferenceException("routine is null");
            }
            var co = new Coroutine(this, routine, null);
            _coroutines.Add(co);
            co.Step();
            return co;
        }

        /// <summary>Starts the method of that name (any access level) as a coroutine, passing <paramref name="value"/> when it takes one argument.</summary>
        public Coroutine StartCoroutine(string methodName, object value = null) {
            MethodInfo method = null;
            for (var t = GetType(); t != null && method == null; t = t.BaseType) {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (m.Name == methodName && typeof(IEnumerator).IsAssignableFrom(m.ReturnType) && m.GetParameters().Length <= 1) {
                        method = m;
                        break;
                    }
                }
            }
            if (method == null) {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var args = method.GetParameters().Length == 1 ? new[] { value } : null;
            var co = new Coroutine(this, (IEnumerator)method.Invoke(this, args), methodName);
            _coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(IEnumerator routine) {
            foreach (var co in _coroutines.ToArray()) {
                if (co.Root == routine) {
                    co.Stop();
                }
            }
        }

        public void StopCoroutine(Coroutine routine) {
            if (routine != null && routine.Owner == this) {
                routine.Stop();
            }
        }

        public void StopCoroutine(string methodName) {
            foreach (var co in _coroutines.ToArray()) {
                if (co.MethodName == methodName) {
                    co.Stop();
                }
            }
        }

        public void StopAllCoroutines() {
            foreach (var co in _coroutines.ToArray()) {
                co.Stop();
            }
        }

    }

    /// <summary>A data object that lives outside scenes.</summary>
    public class ScriptableObject : Object {
        public static ScriptableObject CreateInstance(Type type) {
            var so = (ScriptableObject)Cloner.CreateInstance(type);
            so.name = "";
            return so;
        }
    }
}
