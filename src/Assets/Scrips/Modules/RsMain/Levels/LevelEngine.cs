/*
 * Singleton that owns the global level and the one current level. It creates the first level in
 * Init and drives both from Update. LoadLevel swaps the current level, disposing the old one
 * before the new one is created.
 */
using Assets.Libs.Core;
using Assets.Libs.Core.Base.Level;
using Assets.Scrips.Modules.RsMain.Levels.LevelUtils;
using UnityEngine;

namespace Assets.Scrips.Modules.RsMain.Levels {
    /// <summary>
    /// 用于管理场景加载处理
    /// </summary>
    public class LevelEngine : Singleton<LevelEngine> {
        private GlobalLevel _globalLevel;
        
        /// <summary>
        /// 下一个场景名
        /// </summary>
        public string nextLevelName = string.Empty;

        /// <summary>
        /// 当前场景
        /// </summary>
        public BaseLevel level;

        public void Init() {
            _globalLevel = new GlobalLevel();
            _globalLevel.Init();
            LoadLevel(LevelName.SuperSensor, false);
        }

        public void Update() {
            _globalLevel?.Update();
            level?.Update();
        }
        
        public void LoadLevel(string levelName,bool isResumeIn = false) {
            BaseLevel loadingLevel = LevelHelper.GetLevel(levelName);
            // An unknown name leaves the current level untouched and still updating.
            if (loadingLevel == null) {
                Debug.LogError("LoadingLevel is null...");
                return;
            }
            // The old level is disposed before level points at the new one and Create runs on it.
            level?.Dispose();
            level = loadingLevel;
            loadingLevel.Create(isResumeIn);
        }

        public void Destroy() {
            _globalLevel?.Dispose();
            level?.Dispose();
        }
    }
}
