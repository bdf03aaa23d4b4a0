using Assets.Libs.Core.Interface;
using Assets.Scrips.Modules.RsMain.Levels.LevelUtils;
using UnityEngine.SceneManagement;

namespace Assets.Libs.Core.Base.Level {
    /// <summary>
    /// A level with its own scene. Create loads the Loading scene, whose LoadingLevel subscribes
    /// OnSceneLoaded and loads the scene named levelName; once that scene has loaded, the level runs
    /// Init, AddEvent and OnInitialized, and from then on Update runs LevelUpdate. Dispose runs
    /// RemoveEvent and PreDispose of a level that got that far.
    /// </summary>
    public abstract class BaseLevel : ILevel {
        private bool _isInitialized;

        public abstract string levelName { get; set; }

        public void Create(bool isResumeIn = false) {
            SceneManager.LoadScene(LevelName.Loading);
        }

        /// <summary>
        /// Subscribed to SceneManager.sceneLoaded; acts once, on the level's own scene, and then
        /// unsubscribes itself.
        /// </summary>
        public void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
            if (scene.name != levelName) {
                return;
            }
            SceneManager.sceneLoaded -= OnSceneLoaded;
            Init();
            AddEvent();
            OnInitialized();
            _isInitialized = true;
        }

        public void Update() {
            if (!_isInitialized) {
                return;
            }
            LevelUpdate();
        }

        public void Dispose() {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            if (!_isInitialized) {
                return;
            }
            _isInitialized = false;
            RemoveEvent();
            PreDispose();
        }

        public abstract void Init();

        public abstract void OnInitialized();

        public abstract void LevelUpdate();

        public abstract void AddEvent();

        public abstract void RemoveEvent();

        public abstract void PreDispose();
    }
}
