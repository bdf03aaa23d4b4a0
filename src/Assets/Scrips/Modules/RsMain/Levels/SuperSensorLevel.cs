/*
 * BaseLevel subclass for the SuperSensor level. Init marks the level type in GlobalRepository,
 * builds its data manager, then its UI and scene managers. LevelUpdate advances data, UI and scene
 * in that order each frame. PreDispose disposes the three managers and then tells
 * SuperSensorRepository the level is unloaded.
 */
using Assets.Scrips.Modules.RsModules.LevelModules.HmiDebug.LevelData;
using Assets.Scrips.Modules.RsMain.Levels.LevelUtils;
using Assets.Libs.Core;
using Assets.Libs.Core.Base.Level;
using Assets.Scrips.Modules.RsModules.LevelModules.HmiDebug.Presenters;
using Assets.Scrips.Modules.RsModules.LevelModules.HmiDebug.UIPresenters;
using Assets.Scrips.Modules.RsModules.Repository.Global;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor;
using UnityEngine;

namespace Assets.Scrips.Modules.RsMain.Levels {
    public class SuperSensorLevel : BaseLevel {
        private SuperSensorUiManager _uiManager;
        private SuperSensorManager _sceneManager;
        private SuperSensorDataManager _levelDataManager;
        /// <summary>
        /// Fixed to LevelName.SuperSensor, and the setter discards assignments; LoadingLevel loads
        /// the Unity scene with this name.
        /// </summary>
        public override string levelName {
            get => LevelName.SuperSensor;
            set { }
        }
        
        public override void Init() {
            InitModel();
            InitPresenterManager();
        }

        public override void OnInitialized() {
        }

        public override void LevelUpdate() {
            ModelUpdate();
            _uiManager.Update();
            _sceneManager.Update();
        }

        public override void AddEvent() {
        }

        public override void RemoveEvent() {
        }

        /// <summary>
        /// 功能中调用，类似PreDestory
        /// </summary>
        public override void PreDispose() {
            // Requires Init to have run; otherwise the managers are null and these calls throw.
            // The repository notice comes only after every manager is disposed.
            _uiManager.Dispose();
            _sceneManager.Dispose();
            _levelDataManager.Dispose();
            Singleton<SuperSensorRepository>.Instance.Rendering4DLevelUnLoaded();
        }

        private void InitModel() {
            // Set first, before any manager of this level is created.
            GlobalRepository.Instance.LevelType = LevelType.SuperSensor;
            _levelDataManager = new SuperSensorDataManager();
            _levelDataManager.Init();
        }

        private void InitPresenterManager() {
            _uiManager = new SuperSensorUiManager();
            _uiManager.Create();
            _sceneManager = new SuperSensorManager();
            _sceneManager.Create();
        }

        private void ModelUpdate() {
            _levelDataManager.Update();
        }
    }
}
