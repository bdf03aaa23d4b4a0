// Stand-in for Unity's engine (UnityEngine), written for this project; it is not Unity's code.
// The host side: Input (state the host sets; there are no devices), Time, Application, Screen,
// QualitySettings, Debug, PlayerPrefs, Resources, Physics, LayerMask.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace UnityEngine {
    /// <summary>Input state set by the host; a button or key that changes is Down/Up until the frame ends.</summary>
    public static class Input {
        private static readonly HashSet<int> Buttons = new HashSet<int>();
        private static readonly HashSet<int> ButtonsDown = new HashSet<int>();
        private static readonly HashSet<int> ButtonsUp = new HashSet<int>();
        private static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> KeysUp = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; private set; }

        /// <summary>Host: whether the device has a touch screen; false until the host sets it.</summary>
        public static bool touchSupported { get; set; }

        public static bool GetMouseButton(int button) => Buttons.Contains(button);

        public static bool GetMouseButtonDown(int button) => ButtonsDown.Contains(button);

        public static bool GetMouseButtonUp(int button) => ButtonsUp.Contains(button);

        public static bool GetKey(KeyCode key) => Keys.Contains(key);

        public static bool GetKeyDown(KeyCode key) => KeysDown.Contains(key);

        public static bool GetKeyUp(KeyCode key) => KeysUp.Contains(key);

        /// <summary>The axis the host set ("Mouse X", "Mouse Y", "Mouse ScrollWheel", ...), 0 when unset.</summary>
        public static float GetAxis(string axisName) => Axes.TryGetValue(axisName, out var v) ? v : 0f;

        /// <summary>Host: the pointer's screen position.</summary>
        public static void SetMousePosition(Vector3 position) => mousePosition = position;

        /// <summary>Host: presses or releases a mouse button; a change is GetMouseButtonDown/Up for this frame.</summary>
        public static void SetMouseButton(int button, bool down) {
            if (down ? Buttons.Add(button) : Buttons.Remove(button)) {
                (down ? ButtonsDown : ButtonsUp).Add(button);
            }
        }

        /// <summary>Host: presses or releases a key; a change is GetKeyDown/Up for this frame.</summary>
        public static void SetKey(KeyCode key, bool down) {
            if (down ? Keys.Add(key) : Keys.Remove(key)) {
                (down ? KeysDown : KeysUp).Add(key);
            }
        }

        /// <summary>Host: the value GetAxis answers for that axis.</summary>
        public static void SetAxis(string name, float value) => Axes[name] = value;

        internal static void EndFrame() {
            ButtonsDown.Clear();
            ButtonsUp.Clear();
            KeysDown.Clear();
            KeysUp.Clear();
        }

        internal static void ResetState() {
            touchSupported = false;
            Buttons.Clear();
            Keys.Clear();
            Axes.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2
    }

    /// <summary>Time as the frame loop advances it.</summary>
    public static class Time {
        private static float _timeScale = 1f;

        public static float deltaTime { get; private set; }

        /// <summary>Game time: the scaled deltas summed.</summary>
        public static float time { get; private set; }

        /// <summary>The unscaled deltas of the frames run so far summed (measured time when EngineHost.Run paces the frames).</summary>
        public static float realtimeSinceStartup { get; private set; }

        public static int frameCount { get; private set; }

        public static float timeScale {
            get => _timeScale;
            set => _timeScale = Math.Max(0f, value);
        }

        internal static void Advance(float delta) {
            frameCount++;
            realtimeSinceStartup += delta;
            deltaTime = delta * _timeScale;
            time += deltaTime;
        }

        internal static void ResetState() {
            deltaTime = time = realtimeSinceStartup = 0f;
            frameCount = 0;
            _timeScale = 1f;
        }
    }

    public enum RuntimePlatform {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public static class Application {
        /// <summary>The project's Assets folder; the host sets it.</summary>
        public static string dataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Assets");

        /// <summary>Where PlayerPrefs and other kept data go; the host sets it.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");

        public static string version { get; } = "1.0";

        /// <summary>Frames per second EngineHost.Run paces to; -1 (the default) means 60 there.</summary>
        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        public static bool isEditor => false;

        /// <summary>Set by Quit; EngineHost.Run stops when it is.</summary>
        public static bool isQuitting { get; internal set; }

        /// <summary>The OS this runs on, as a player.</summary>
        public static RuntimePlatform platform =>
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer
            : RuntimePlatform.LinuxPlayer;

        public static void Quit() => isQuitting = true;
    }

    public struct Resolution {
        public int width { get; set; }

        public int height { get; set; }

        public int refreshRate { get; set; }
    }

    public static class SleepTimeout {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>A screen the host may size; 1920x1080 until SetResolution, on a display the host may size.</summary>
    public static class Screen {
        public static int width { get; private set; } = 1920;

        public static int height { get; private set; } = 1080;

        public static bool fullScreen { get; set; }

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        /// <summary>The display's size; host API: settable, 1920x1080 until the host sets it.</summary>
        public static Resolution currentResolution { get; set; } = new Resolution { width = 1920, height = 1080, refreshRate = 60 };

        /// <summary>The display's modes, smallest first: 1280x720 where the display is larger, then the display's own.</summary>
        public static Resolution[] resolutions => currentResolution.width > 1280 && currentResolution.height > 720
            ? new[] { new Resolution { width = 1280, height = 720, refreshRate = 60 }, currentResolution }
            : new[] { currentResolution };

        public static void SetResolution(int w, int h, bool fullscreen) {
            width = w;
            height = h;
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings {
        public static int vSyncCount { get; set; } = 1;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { }
    }

    public enum LogType {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public interface ILogger {
        bool logEnabled { get; set; }
    }

    internal sealed class ConsoleLogger : ILogger {
        public bool logEnabled { get; set; } = true;
    }

    /// <summary>Logs to the console; Debug.unityLogger.logEnabled = false silences it.</summary>
    public static class Debug {
        public static ILogger unityLogger { get; } = new ConsoleLogger();

        private static void Write(LogType type, object message) {
            if (!unityLogger.logEnabled) {
                return;
            }
            var text = message?.ToString() ?? "Null";
            if (type == LogType.Log) {
                Console.Out.WriteLine(text);
            } else {
                Console.Error.WriteLine(type + ": " + text);
            }
        }

        public static void Log(object message) => Write(LogType.Log, message);

        public static void LogWarning(object message) => Write(LogType.Warning, message);

        public static void LogError(object message) => Write(LogType.Error, message);

        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
    }

    /// <summary>Preferences kept in PlayerPrefs.json under Application.persistentDataPath.</summary>
    public static class PlayerPrefs {
        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, object> Read() {
            try {
                return File.Exists(FilePath)
                    ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, object>()
                    : new Dictionary<string, object>();
            } catch (JsonException) {
                return new Dictionary<string, object>();
            }
        }

        private static void Write(string key, object value) {
            var all = Read();
            if (value == null) {
                all.Remove(key);
            } else {
                all[key] = value;
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(all, Formatting.Indented));
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            Read().TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue;

        public static void SetInt(string key, int value) => Write(key, value);
    }

    /// <summary>
    /// Assets under Application.dataPath/Resources. A ScriptableObject loads from path.json (Newtonsoft.Json);
    /// there is no other asset import, so anything else, and anything missing, is null.
    /// </summary>
    public static class Resources {
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance) {
            if (!typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance) || systemTypeInstance.IsAbstract) {
                return null;
            }
            var file = Path.Combine(Application.dataPath, "Resources", path + ".json");
            if (!File.Exists(file)) {
                return null;
            }
            var so = ScriptableObject.CreateInstance(systemTypeInstance);
            JsonConvert.PopulateObject(File.ReadAllText(file), so);
            so.name = Path.GetFileName(path);
            return so;
        }
    }

    public struct Ray {
        public Ray(Vector3 origin, Vector3 direction) {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }

        public Vector3 direction { get; }

        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit {
        public Transform transform { get; }
    }

    /// <summary>No physics here: nothing is ever hit.</summary>
    public static class Physics {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
            hitInfo = default;
            return false;
        }
    }

    public struct LayerMask {
        private static readonly string[] BuiltIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        /// <summary>The index of one of Unity's built-in layers, -1 for any other name.</summary>
        public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(BuiltIn, layerName);
    }
}
