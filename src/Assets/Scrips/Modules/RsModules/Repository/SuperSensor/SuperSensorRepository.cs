using Assets.Libs.Core;
using Assets.Libs.Util.Event;
using Assets.Plugins.SensorSdk.Scripts;
using Assets.Scrips.Modules.RsConfig;
using Assets.Scrips.Modules.RsModules.Event;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor.Data;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor.Data.SensorSdk;
using UnityEngine;

namespace Assets.Scrips.Modules.RsModules.Repository.SuperSensor
{
    /// <summary>
    /// Joins the sensor SDK to the panels. The SDK calls back on its own thread; Update, on the
    /// main thread each frame, turns what changed into events. The data exists from the start, so
    /// components may read it before Init.
    /// </summary>
    public class SuperSensorRepository : Singleton<SuperSensorRepository>
    {
        public DeviceData DeviceData { get; } = new DeviceData();

        public VersionData VersionData { get; } = new VersionData();

        public RenderBufferData RenderBufferData { get; } = new RenderBufferData();

        public SaveRecordData SaveRecordData { get; } = new SaveRecordData();

        public LoadRecordData LoadRecordData { get; } = new LoadRecordData();

        public SceneCameraData SceneCamera { get; } = new SceneCameraData();

        private bool _writeSwitch;
        private bool _readerSwitch;
        private bool _loadingSwitch;

        /// <summary>
        /// Starts the SDK with the repository's callbacks and gives it the show config.
        /// </summary>
        public void Init()
        {
            var config = Singleton<ConfigGlobal>.Instance;
            int ret = SensorSdkApi.Start(DeviceData.OnSdkDeviceEvent, RenderBufferData.OnSdkFrame);
            config.sdkInit = ret == 0;
            Debug.Log($"SensorSdk Start return :{ret}");
            if (!config.sdkInit)
            {
                return;
            }

            VersionData.Init();
            SensorSdkApi.SetShowConfig(config.enablePos, config.enableFramePointCloud, config.enableSlamPointCloud,
                config.enableTriangle, config.enableSensorRgbCamera, config.enableSensorDepthCamera);
        }

        public void Update()
        {
            if (DeviceData.Update())
            {
                EventDispatcher.TriggerEvent(EventConst.OnDeviceStatusChange);
            }

            LoadRecordData.Update();
            if (_writeSwitch != SaveRecordData.WriteSwitch)
            {
                _writeSwitch = SaveRecordData.WriteSwitch;
                EventDispatcher.TriggerEvent(EventConst.OnWriteSwitchChange);
            }

            if (_readerSwitch != LoadRecordData.ReaderSwitch)
            {
                _readerSwitch = LoadRecordData.ReaderSwitch;
                EventDispatcher.TriggerEvent(EventConst.OnReaderSwitchChange);
            }

            if (_loadingSwitch != LoadRecordData.LoadingSwitch)
            {
                _loadingSwitch = LoadRecordData.LoadingSwitch;
                EventDispatcher.TriggerEvent(EventConst.OnLoadSwitchChange);
            }
        }

        /// <summary>
        /// Closes any record and stops the SDK.
        /// </summary>
        public void Dispose()
        {
            if (SaveRecordData.WriteSwitch)
            {
                SaveRecordData.StopWriter();
            }

            if (LoadRecordData.ReaderSwitch)
            {
                LoadRecordData.StopReader();
            }

            SensorSdkApi.Stop();
            Singleton<ConfigGlobal>.Instance.sdkInit = false;
            DeviceData.Clear();
            RenderBufferData.Clear();
        }

        /// <summary>
        /// The render level is gone: the frame it did not take is dropped.
        /// </summary>
        public void Rendering4DLevelUnLoaded()
        {
            RenderBufferData.Clear();
        }

        public void SetPointCloudSize(float size)
        {
            Singleton<ConfigGlobal>.Instance.pointSize = size;
            EventDispatcher.TriggerEvent(EventConst.OnPointSizeChange);
        }
    }
}
