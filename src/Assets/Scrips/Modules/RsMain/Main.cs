/*
 * Unity entry component that starts and stops the app. Awake applies engine settings. The Start
 * coroutine then sets up logging, paths and screen size, waits for config and repository loading,
 * loads resources and models, and pauses 0.4 s. Only after that does it start LevelEngine and the
 * timer manager and set the initialized flag. Update drives SuperSensorRepository, screen size,
 * levels and timers once that flag is set, and OnDestroy shuts down timers, models and levels.
 */
using Assets.Libs.Common;
using Assets.Libs.Core;
using Assets.Libs.NLog;
using Assets.Scrips.Modules.RsCommon;
using Assets.Scrips.Modules.RsCommon.UnityTimer;
using Assets.Scrips.Modules.RsConfig;
using Assets.Scrips.Modules.RsMain.Levels;
using Assets.Scrips.Modules.RsModules.Repository.Global;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor;
using Assets.Scripts.Modules.RsLanguage;
using Assets.Scrips.GarraRen;
using Assets.Libs.Config;
using NLog;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;

namespace Assets.Scrips.Modules.RsMain {
    public class Main : MonoBehaviour {
        private bool _isInitialized;

        private void Awake() {
            InitEngineSettings();
        }

        IEnumerator Start() {
            InitAppSettings();
            // Waits for the whole config coroutine, so everything below sees loaded config and
            // repository data.
            yield return CoroutineManager.StartMonoCoroutine(InitConfigData());
            InitResources();
            InitModel();
            yield return new WaitForSeconds(0.4f);
            // 工程框架管理器
            Singleton<LevelEngine>.Instance.Init();
            Singleton<UnityTimerManager>.Instance.Init();
            // 调试
            SystemUtil.PrintEnvironmentVariables();
            _isInitialized = true;
        }

        private void Update() {
            // Until Start has finished, the singletons below may not be initialized, so Update
            // does nothing.
            if (!_isInitialized) {
                return;
            }
            UpdateModel();
            Singleton<ScreenSizeManager>.Instance.Update();
            Singleton<LevelEngine>.Instance.Update();
            Singleton<UnityTimerManager>.Instance.Update();
        }

        private void OnDestroy() {
            Singleton<UnityTimerManager>.Instance.Destroy();
            DestroyModel();
            Singleton<LevelEngine>.Instance.Destroy();
        }
        
        void InitEngineSettings() {
            // Vertical sync is off so that targetFrameRate takes effect; Unity ignores it while
            // vSyncCount is above zero.
            QualitySettings.vSyncCount = 0; // 关闭垂直同步
            Application.targetFrameRate = 20; // 设置目标帧率为20帧
            if (CurrentPlatform.Editor) {
                Application.targetFrameRate = 200; // 设置目标帧率为200帧
            }
            Application.runInBackground = true;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            // 渲染管线内置质量设置
            QualitySettings.SetQualityLevel(1);
            // Hands this GameObject to GlobalRepository as the global root; this happens in Awake,
            // before any Start work.
            GlobalRepository.SetGlobalRoot(this.gameObject);
        }

        void InitAppSettings() {
            PathManager pathManager = Singleton<PathManager>.Instance;
            //Log
            NLogManager.SetupNLog(pathManager.GetLogPath(),false);
            // 把ROS2库注入到系统环境中
            SystemUtil.AddToSystemPathProcess(pathManager.GetRos2Path());
            Singleton<ScreenSizeManager>.Instance.Init();
        }

        IEnumerator InitConfigData() {
            yield return CoroutineManager.StartMonoCoroutine(Singleton<ConfigGlobal>.Instance.Init());
            yield return CoroutineManager.StartMonoCoroutine(GlobalRepository.Instance.Init());
            // Reads appConfig only after ConfigGlobal.Init has completed above, since each yield
            // return waits for the previous coroutine.
            LogUtil.PersistentLogEnable(Singleton<ConfigGlobal>.Instance.appConfig.printAppLog);
            FileCommonUtils.CopyVersionFile();
        }

        /// <summary>
        /// 资源
        /// </summary>
        void InitResources() {
            Singleton<RsCommon.ResourceManager>.Instance.Init();
            ColorConfig.Init();
        }

        /// <summary>
        /// 初始化Model
        /// </summary>        
        void InitModel() {
            Singleton<LanguageModel>.Instance.Init();
            //Controller Manager
            Singleton<SuperSensorRepository>.Instance.Init();
            RegisterErrorLog();
        }

        void UpdateModel() {
            Singleton<SuperSensorRepository>.Instance.Update();
        }

        void DestroyModel() {
            Singleton<SuperSensorRepository>.Instance.Dispose();
        }

        /// <summary>
        /// 创建崩溃日志
        /// </summary>
        void RegisterErrorLog() {
            // Logs any exception that no handler caught in the app domain; registered once, from
            // InitModel.
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => {
                Log.Error("MainException " + e.ExceptionObject);
            };
        }
    }
}
