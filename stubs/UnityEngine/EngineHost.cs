// Stand-in for Unity's engine (UnityEngine), written for this project; it is not Unity's code.
//
// The host's part (not Unity API): the program that runs the project (examples/Player) and the tests drive
// the engine through these calls.
//   EngineHost.RunFrame(float deltaTime)  one frame: advances Time, applies a pending scene load, calls
//                                         Start (once) and Update on live, enabled MonoBehaviours of active
//                                         objects, resumes coroutines (WaitForEndOfFrame last), runs pending
//                                         Destroy calls, then clears the per-frame input (Down/Up flags).
//                                         Awake runs when a script is added to (or its object becomes) active.
//   EngineHost.Run(int frameCount)        runs frames paced at Application.targetFrameRate (sleeping between
//                                         frames, deltaTime measured), frameCount of them, or until
//                                         Application.Quit() when frameCount <= 0.
//   EngineHost.Reset()                    for tests: destroys every object, clears the scene state, sets time
//                                         back to zero, clears input and Application.isQuitting. sceneLoaded
//                                         subscribers are not touched (callers remove theirs).
//   Input.SetMousePosition(Vector3), Input.SetMouseButton(int, bool), Input.SetKey(KeyCode, bool),
//   Input.SetAxis(string, float)          the input state; a changed button or key is Down/Up for that frame.
//   Input.touchSupported                  settable: whether there is a touch screen (false by default).
//   Application.dataPath, Application.persistentDataPath   settable.
//   Screen.currentResolution              settable: the display's size (1920x1080 by default); Screen.resolutions
//                                         ends with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    /// <summary>The frame loop and the registry of live objects.</summary>
    public static class EngineHost {
        private static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<(Object target, float time)> PendingDestroys = new List<(Object, float)>();
        private static bool _inFrame;

        internal static void Register(GameObject go) => Objects.Add(go);

        internal static void Unregister(GameObject go) => Objects.Remove(go);

        /// <summary>A snapshot of the live GameObjects.</summary>
        internal static GameObject[] AllGameObjects() => Objects.ToArray();

        /// <summary>Runs one frame of <paramref name="deltaTime"/> seconds.</summary>
        public static void RunFrame(float deltaTime) {
            _inFrame = true;
            try {
                Time.Advance(deltaTime);
                SceneManager.ApplyPendingLoad();
                var behaviours = LiveBehaviours();
                foreach (var mb in behaviours) {
                    if (mb && mb.isActiveAndEnabled && !mb._started) {
                        mb._started = true;
                        mb.SendMessage(MonoBehaviour.Message.Start);
                    }
                }
                foreach (var mb in behaviours) {
                    if (mb && mb.isActiveAndEnabled && mb._started) {
                        mb.SendMessage(MonoBehaviour.Message.Update);
                    }
                }
                ResumeCoroutines(false);
                ResumeCoroutines(true);
            } finally {
                _inFrame = false;
                RunPendingDestroys();
                Input.EndFrame();
            }
        }

        /// <summary>Runs frames paced at Application.targetFrameRate (60 when it is not set), frameCount of them or until Application.Quit when frameCount &lt;= 0.</summary>
        public static void Run(int frameCount) {
            var clock = Stopwatch.StartNew();
            double last = 0;
            float delta = 0f;
            for (int i = 0; (frameCount <= 0 || i < frameCount) && !Application.isQuitting; i++) {
                RunFrame(delta);
                int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
                double wait = 1.0 / rate - (clock.Elapsed.TotalSeconds - last);
                if (wait > 0) {
                    Thread.Sleep(TimeSpan.FromSeconds(wait));
                }
                double now = clock.Elapsed.TotalSeconds;
                delta = (float)(now - last);
                last = now;
            }
        }

        /// <summary>For tests: destroys every object and sets time, scenes, input and Application.isQuitting back.</summary>
        public static void Reset() {
            foreach (var go in AllGameObjects()) {
                if (go && go.transform.parent == null) {
                    go.DestroyNow();
                }
            }
            Objects.Clear();
            PendingDestroys.Clear();
            SceneManager.ResetState();
            Time.ResetState();
            Input.EndFrame();
            Input.ResetState();
            Application.isQuitting = false;
        }

        private static List<MonoBehaviour> LiveBehaviours() {
            var list = new List<MonoBehaviour>();
            foreach (var go in Objects) {
                foreach (var c in go.ComponentList) {
                    if (c is MonoBehaviour mb) {
                        list.Add(mb);
                    }
                }
            }
            return list;
        }

        private static void ResumeCoroutines(bool endOfFrame) {
            foreach (var mb in LiveBehaviours()) {
                foreach (var co in mb._coroutines.ToArray()) {
                    if (mb && co.ReadyToResume(endOfFrame)) {
                        co.Step();
                    }
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float t) {
            if (t <= 0f && !_inFrame) {
                obj.DestroyNow();
            } else {
                PendingDestroys.Add((obj, Time.time + t));
            }
        }

        private static void RunPendingDestroys() {
            foreach (var pending in PendingDestroys.ToArray()) {
                if (pending.time <= Time.time) {
                    PendingDestroys.Remove(pending);
                    if (pending.target) {
                        pending.target.DestroyNow();
                    }
                }
            }
        }

        /// <summary>Awake, once, for a script on an active object.</summary>
        internal static void Wake(MonoBehaviour mb) {
            if (!mb._awoken) {
                mb._awoken = true;
                mb.SendMessage(MonoBehaviour.Message.Awake);
            }
        }

        /// <summary>The object's activeInHierarchy has changed: wake the scripts that became active; coroutines stop on deactivation.</summary>
        internal static void ActiveChanged(GameObject go, bool nowActive) {
            foreach (var c in go.ComponentList.ToArray()) {
                if (!(c is MonoBehaviour mb)) {
                    continue;
                }
                if (nowActive) {
                    Wake(mb);
                } else {
                    mb.StopAllCoroutines();
                }
            }
            foreach (var child in go.transform.Children.ToArray()) {
                if (child.gameObject.activeSelf) {
                    ActiveChanged(child.gameObject, nowActive);
                }
            }
        }
    }

    /// <summary>What a coroutine may yield to wait on.</summary>
    public class YieldInstruction { }

    /// <summary>A running coroutine: a stack of enumerators (nested IEnumerators run inside their parent).</summary>
    public sealed class Coroutine : YieldInstruction {
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _waitOn;
        private int _resumeFrame;
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Root;
        internal readonly string MethodName;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
            Owner = owner;
            Root = routine;
            MethodName = methodName;
            _stack.Push(routine);
        }

        internal void Stop() {
            Done = true;
            _stack.Clear();
            Owner._coroutines.Remove(this);
        }

        internal bool ReadyToResume(bool endOfFrame) {
            if (Done || Time.frameCount < _resumeFrame) {
                return false;
            }
            switch (_waitOn) {
                case WaitForEndOfFrame _:
                    return endOfFrame;
                case WaitForSeconds w:
                    return !endOfFrame && Time.time >= w.ResumeAt;
                case Coroutine c:
                    return !endOfFrame && c.Done;
                case AsyncOperation op:
                    return !endOfFrame && op.isDone;
                default:
                    return !endOfFrame;
            }
        }

        /// <summary>Runs the coroutine up to its next wait.</summary>
        internal void Step() {
            while (!Done) {
                if (_stack.Count == 0) {
                    Stop();
                    return;
                }
                var top = _stack.Peek();
                bool more;
                try {
                    more = top.MoveNext();
                } catch (Exception e) {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!more) {
                    _stack.Pop();
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested) {
                    _stack.Push(nested);
                    continue;
                }
                if (current is WaitForSeconds w) {
                    w.ResumeAt = Time.time + w.Seconds;
                }
                if (current is Coroutine c && c.Done || current is AsyncOperation op && op.isDone) {
                    _waitOn = null;
                    _resumeFrame = Time.frameCount + 1;
                    if (current is Coroutine) {
                        continue;
                    }
                    return;
                }
                _waitOn = current;
                _resumeFrame = current is WaitForEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                return;
            }
        }
    }

    /// <summary>Waits the given seconds of game time (Time.time).</summary>
    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float Seconds;
        internal float ResumeAt;

        public WaitForSeconds(float seconds) {
            Seconds = seconds;
        }
    }

    /// <summary>Waits until the end of the frame, after every Update and LateUpdate.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Work that finishes later; a coroutine yielding it waits until isDone.</summary>
    public class AsyncOperation : YieldInstruction {
        public bool isDone { get; private set; }

        public float progress { get; internal set; }

        internal void Finish() {
            progress = 1f;
            isDone = true;
        }
    }

    /// <summary>Creates instances (non-public constructors too) and copies objects for Instantiate.</summary>
    internal static class Cloner {
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static object CreateInstance(Type type) => Activator.CreateInstance(type, true);

        /// <summary>Copies the hierarchy below <paramref name="original"/>; references inside it point at the copies.</summary>
        internal static GameObject Clone(GameObject original, Transform parent) {
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(original, parent, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map) {
                if (pair.Key is Component c && !(c is Transform)) {
                    CopyFields(c, pair.Value, map);
                }
            }
            if (copy.activeInHierarchy) {
                EngineHost.ActiveChanged(copy, true);
            }
            return copy;
        }

        private static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map) {
            var go = new GameObject(original.name) {
                layer = original.layer,
                tag = original.tag,
                _activeSelf = original.activeSelf,
                _placeholder = original._placeholder
            };
            map[original] = go;
            var t = original.transform;
            if (t is RectTransform rt) {
                var crt = (RectTransform)go.AddComponentRaw(typeof(RectTransform));
                crt.sizeDelta = rt.sizeDelta;
                crt.pivot = rt.pivot;
            }
            map[t] = go.transform;
            if (parent != null) {
                go.transform.SetParent(parent, false);
            }
            go.transform.localPosition = t.localPosition;
            go.transform.localRotation = t.localRotation;
            go.transform.localScale = t.localScale;
            foreach (var c in original.ComponentList) {
                if (!(c is Transform)) {
                    map[c] = go.AddComponentRaw(c.GetType(), false);
                }
            }
            foreach (var child in t.Children) {
                CloneTree(child.gameObject, go.transform, map);
            }
            return go;
        }

        private static bool IsUnityEvent(Type type) {
            for (; type != null; type = type.BaseType) {
                if (type.Namespace == "UnityEngine.Events") {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies the fields declared below Component (Behaviour.enabled included, the script's run state not), as
        /// Unity copies serialized data: readonly fields keep the new instance's own value, delegates start empty,
        /// fields of a UnityEngine.Events type (or one derived from it) start fresh as runtime listeners are not
        /// copied, and arrays and lists are copied rather than shared.
        /// </summary>
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map) {
            for (var t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType) {
                if (t == typeof(MonoBehaviour)) {
                    continue;
                }
                foreach (var f in t.GetFields(Fields)) {
                    if (!f.IsInitOnly) {
                        f.SetValue(to, CopyValue(f.FieldType, f.GetValue(from), map));
                    }
                }
            }
        }

        private static object CopyValue(Type type, object value, Dictionary<Object, Object> map) {
            if (value == null || typeof(Delegate).IsAssignableFrom(type)) {
                return null;
            }
            if (IsUnityEvent(type)) {
                return CreateInstance(value.GetType());
            }
            if (value is Object o) {
                return map != null && map.TryGetValue(o, out var mapped) ? mapped : o;
            }
            if (value is Array array) {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) {
                    if (copy.GetValue(i) is Object e) {
                        copy.SetValue(CopyValue(e.GetType(), e, map), i);
                    }
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
                var copy = (IList)CreateInstance(value.GetType());
                foreach (var e in list) {
                    copy.Add(e is Object eo ? CopyValue(eo.GetType(), eo, map) : e);
                }
                return copy;
            }
            return value;
        }
    }
}
