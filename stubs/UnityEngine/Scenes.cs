// Stand-in for Unity's engine (UnityEngine.SceneManagement), written for this project; it is not Unity's code.
// Scenes are not files here: a scene is a name. A load takes effect on the next frame: root objects not kept
// by DontDestroyOnLoad are destroyed, the scene becomes active, then sceneLoaded is raised (the host puts the
// scene's objects in from its handler).

namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode {
        Single = 0,
        Additive = 1
    }

    public struct Scene {
        internal Scene(string name) {
            this.name = name;
        }

        public string name { get; }
    }

    public static class SceneManager {
        /// <summary>The name of the scene active before any load (the first scene of the build).</summary>
        private const string FirstSceneName = "Main";

        private static Scene _active = new Scene(FirstSceneName);
        private static (string name, LoadSceneMode mode, AsyncOperation op)? _pending;

        public static event System.Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => _active;

        /// <summary>Loads the scene on the next frame.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
            _pending = (sceneName, mode, new AsyncOperation());

        /// <summary>Loads the scene on the next frame; the operation's progress reaches 1 and isDone turns true then.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) {
            var op = new AsyncOperation();
            _pending = (sceneName, mode, op);
            return op;
        }

        internal static void ApplyPendingLoad() {
            if (_pending == null) {
                return;
            }
            var (name, mode, op) = _pending.Value;
            _pending = null;
            if (mode == LoadSceneMode.Single) {
                foreach (var go in EngineHost.AllGameObjects()) {
                    if (go && go.transform.parent == null && !go._dontDestroy) {
                        go.DestroyNow();
                    }
                }
            }
            var scene = new Scene(name);
            if (mode == LoadSceneMode.Single) {
                _active = scene;
            }
            op.Finish();
            try {
                sceneLoaded?.Invoke(scene, mode);
            } catch (System.Exception e) {
                Debug.LogException(e);
            }
        }

        internal static void ResetState() {
            _active = new Scene(FirstSceneName);
            _pending = null;
        }
    }
}
