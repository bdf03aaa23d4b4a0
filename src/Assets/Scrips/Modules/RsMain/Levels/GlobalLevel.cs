/*
 * Owns the app-wide data and UI managers that live alongside whichever level is loaded. Init
 * builds the data manager before the UI manager and then sets the flag that lets Update run. Each
 * frame updates data before UI, and Dispose tears down UI before data.
 */
using Assets.Scrips.Modules.RsModules.LevelModules.Main.LevelData;
using Assets.Scrips.Modules.RsModules.LevelModules.Main.UIPresenters;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor;

namespace Assets.Scrips.Modules.RsMain.Levels {
    public class GlobalLevel {
        private bool _isLoadingScene;
        private GlobalUiManager _globalUiManager;
        private GlobalDataManager _globalDataManager;

        public void Init() {
            InitModel();
            InitPresenterManager();
            AddEvent();
            _isLoadingScene = true;
        }

        public void Update() {
            // The flag is false until Init finishes, so an early Update call returns instead of
            // touching null managers.
            if (!_isLoadingScene) {
                return;
            }
            ModelUpdate();
            _globalUiManager.Update();
        }

        public void Dispose() {
            RemoveEvent();
            PreDispose();
        }

        private void AddEvent() {
        }

        private void RemoveEvent() {
        }

        private void InitModel() {
            _globalDataManager = new GlobalDataManager();
            _globalDataManager.Init();
        }

        private void InitPresenterManager() {
            _globalUiManager = new GlobalUiManager();
            _globalUiManager.Create();
        }

        private void ModelUpdate() {
            _globalDataManager.Update();
        }

        private void PreDispose() {
            _globalUiManager.Dispose();
            _globalDataManager.Dispose();
        }
    }
}
