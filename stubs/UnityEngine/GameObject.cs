// Stand-in for Unity's engine (UnityEngine), written for this project; it is not Unity's code.
// GameObject, with the scene rule: Find makes blank placeholders for paths nothing holds, and
// GetComponent on a placeholder adds a blank stand-in component (never a project type).
using System;
using System.Collections.Generic;

namespace UnityEngine {
    internal static class StandIn {
        private const string SdkNamespace = "Assets.Plugins.SensorSdk.Scripts";

        /// <summary>True for a concrete component type of this stand-in assembly outside the SDK stand-in.</summary>
        internal static bool MayInvent(Type type) =>
            type.Assembly == typeof(GameObject).Assembly
            && type.Namespace != SdkNamespace
            && typeof(Component).IsAssignableFrom(type)
            && !type.IsAbstract && !type.IsInterface && !type.ContainsGenericParameters;
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> ComponentList = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool _dontDestroy;
        /// <summary>Made by Find for a path nothing held (the scene rule).</summary>
        internal bool _placeholder;
        private string _tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) {
            this.name = name;
            _transform = new Transform { _gameObject = this };
            ComponentList.Add(_transform);
            EngineHost.Register(this);
        }

        public Transform transform => _transform;

        public GameObject gameObject => this;

        public int layer { get; set; }

        public string tag {
            get => _tag;
            set => _tag = value ?? "Untagged";
        }

        public bool CompareTag(string tag) => _tag == tag;

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            if (_activeSelf == value) {
                return;
            }
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy) {
                EngineHost.ActiveChanged(this, !was);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds a component; a RectTransform replaces the Transform. A script gets Awake at once when the object is active.</summary>
        public Component AddComponent(Type componentType) {
            var c = AddComponentRaw(componentType);
            if (c is MonoBehaviour mb && activeInHierarchy) {
                EngineHost.Wake(mb);
            }
            return c;
        }

        /// <summary>Adds the component with no messages; <paramref name="required"/> adds what its RequireComponent attributes name first.</summary>
        internal Component AddComponentRaw(Type componentType, bool required = true) {
            if (componentType == typeof(RectTransform)) {
                if (_transform is RectTransform existing) {
                    return existing;
                }
                var rt = new RectTransform { _gameObject = this };
                rt.TakeOver(_transform);
                ComponentList[ComponentList.IndexOf(_transform)] = rt;
                _transform = rt;
                return rt;
            }
            if (typeof(Transform).IsAssignableFrom(componentType)) {
                return _transform;
            }
            if (required) {
                foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
                    if (GetComponent(r.m_Type0) == null) {
                        AddComponent(r.m_Type0);
                    }
                }
            }
            var c = (Component)Cloner.CreateInstance(componentType);
            c._gameObject = this;
            ComponentList.Add(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        /// <summary>The first component of that type (base types and interfaces too); on a placeholder a missing stand-in component is added.</summary>
        public Component GetComponent(Type type) {
            foreach (var c in ComponentList) {
                if (type.IsInstanceOfType(c)) {
                    return c;
                }
            }
            return _placeholder && StandIn.MayInvent(type) ? AddComponent(type) : null;
        }

        public T[] GetComponents<T>() {
            var list = new List<T>();
            foreach (var c in ComponentList) {
                if (c is T t) {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> list) {
            if (!includeInactive && !go.activeInHierarchy) {
                return;
            }
            foreach (var c in go.ComponentList) {
                if (c is T t) {
                    list.Add(t);
                }
            }
            foreach (var child in go._transform.Children) {
                Collect(child.gameObject, includeInactive, list);
            }
        }

        /// <summary>
        /// Finds an active object by name, or by path ("A/B/C", from a root object). Where no object holds the path,
        /// a blank placeholder is made there, intermediate parts too (the scene rule); where only inactive ones do, null.
        /// </summary>
        public static GameObject Find(string name) {
            if (string.IsNullOrEmpty(name)) {
                return null;
            }
            var path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            bool held = false;
            foreach (var go in EngineHost.AllGameObjects()) {
                if (go.name != first || (slash >= 0 && go._transform.parent != null)) {
                    continue;
                }
                var found = slash < 0 ? go._transform : go._transform.FindExisting(path.Substring(slash + 1));
                if (found != null) {
                    if (found.gameObject.activeInHierarchy) {
                        return found.gameObject;
                    }
                    held = true;
                }
            }
            if (held) {
                return null;
            }
            GameObject root = null;
            foreach (var go in EngineHost.AllGameObjects()) {
                if (go.name == first && go._transform.parent == null) {
                    root = go;
                    break;
                }
            }
            root = root ?? Placeholder(first, null);
            return slash < 0 ? root : root._transform.Find(path.Substring(slash + 1)).gameObject;
        }

        internal static GameObject Placeholder(string name, Transform parent) {
            var go = new GameObject(name) { _placeholder = true };
            go.AddComponentRaw(typeof(RectTransform));
            if (parent != null) {
                go._transform.SetParent(parent, false);
            }
            return go;
        }

        internal override void DestroyNow() {
            if (_destroyed) {
                return;
            }
            foreach (var child in _transform.Children.ToArray()) {
                child.gameObject.DestroyNow();
            }
            foreach (var c in ComponentList.ToArray()) {
                if (c is MonoBehaviour mb) {
                    mb.OnDestroyed();
                }
            }
            foreach (var c in ComponentList) {
                c._destroyed = true;
            }
            _transform.DetachFromParent();
            _destroyed = true;
            EngineHost.Unregister(this);
        }
    }
}
