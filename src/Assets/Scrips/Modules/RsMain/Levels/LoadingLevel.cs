/*
 * Unity component for a loading screen. On Start it reads the level LevelEngine has made current,
 * hooks that level's OnSceneLoaded to Unity's sceneLoaded, and starts loading the scene named by
 * its levelName asynchronously. A coroutine samples load progress every 0.1 s and broadcasts it
 * through EventDispatcher. This component listens for that event and moves its slider to match.
 */
using Assets.Libs.Common;
using Assets.Libs.Core;
using Assets.Libs.Core.Base.Level;
using Assets.Scrips.Modules.RsEvent;
using Assets.Libs.Util.Event;
using Assets.Scrips.Modules.RsMain.Levels.LevelUtils;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

namespace Assets.Scrips.Modules.RsMain.Levels {
    public class LoadingLevel : MonoBehaviour {
        public TMP_Text textLoadingLevelName;
        public Michsky.MUIP.SliderManager sliderProgress;

        private void Start() {
            var currentLevel = Singleton<LevelEngine>.Instance.level;
            // With no current level there is nothing to load, so the screen stays idle.
            if (currentLevel == null) {
                return;
            }
            if (string.IsNullOrEmpty(currentLevel.levelName)) {
                Debug.LogError("LoadingLevel nextSceneName is null...");
                return;
            }
            this.textLoadingLevelName.text = "LOADING";
            SceneManager.sceneLoaded += currentLevel.OnSceneLoaded;
            var asyncOperation = SceneManager.LoadSceneAsync(currentLevel.levelName);
            CoroutineManager.StartMonoCoroutine(LoadSceneProgress(asyncOperation));
            AddEvent();
        }
        
        private void OnDestroy() {
            RemoveEvent();
        }

        private void AddEvent() {
            EventDispatcher.AddEventListener<float>(EventConstGlobal.OnSceneLevelProgressChange, OnSceneLevelProgressChange);
        }

        private void RemoveEvent() {
            EventDispatcher.RemoveEventListener<float>(EventConstGlobal.OnSceneLevelProgressChange, OnSceneLevelProgressChange);
        }

        private IEnumerator LoadSceneProgress(AsyncOperation asyncOperation) {
            while (!asyncOperation.isDone) {
                // The loop ends once progress exceeds 0.9 or the load is done, so the slider keeps
                // the last sample sent; for samples 0.2, 0.6, 0.9 that is 0.9.
                if (asyncOperation.progress > 0.9f) {
                    yield break;    
                }
                EventDispatcher.TriggerEvent(EventConstGlobal.OnSceneLevelProgressChange,asyncOperation.progress);
                yield return new WaitForSeconds(0.1f);
            }
        }

        private void OnSceneLevelProgressChange(float progress) {
            this.sliderProgress.mainSlider.value = progress;
        }
    }
}
