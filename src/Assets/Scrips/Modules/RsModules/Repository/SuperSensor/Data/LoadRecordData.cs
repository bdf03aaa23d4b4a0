using System.Collections.Generic;
using Assets.Libs.Common;
using Assets.Libs.Core;
using Assets.Plugins.SensorSdk.Scripts;
using UnityEngine;

namespace Assets.Scrips.Modules.RsModules.Repository.SuperSensor.Data
{
    /// <summary>
    /// Playing a record back through the SDK: the file, its main topic, the player's controls and
    /// its status.
    /// </summary>
    public class LoadRecordData
    {
        private string _loadDirectory;

        /// <summary>
        /// The folder the file dialog opens in; PathManager's default data folder.
        /// </summary>
        public string LoadDirectory
        {
            get { return _loadDirectory ??= Singleton<PathManager>.Instance.DefaultDataDirectory(); }
            set { _loadDirectory = value; }
        }

        public string LoadFilePath { get; set; } = string.Empty;

        /// <summary>
        /// The topic whose messages each make one frame of the playback.
        /// </summary>
        public string MainSyncTopic { get; set; } = string.Empty;

        /// <summary>
        /// True while a record is open for playback, loading included.
        /// </summary>
        public bool ReaderSwitch { get; private set; }

        /// <summary>
        /// True while the open record is still loading.
        /// </summary>
        public bool LoadingSwitch { get; private set; }

        public uint TotalFrameCount { get; private set; }

        public int CurrentFrameIndex { get; private set; }

        /// <summary>
        /// The current frame's time in ns.
        /// </summary>
        public ulong CurrentTimestamp { get; private set; }

        public bool IsPlaying { get; private set; }

        public List<string> GetFileTopicList()
        {
            return SensorSdkApi.GetRecordTopicList(LoadFilePath);
        }

        /// <summary>
        /// Opens LoadFilePath from its start; also restarts the open record.
        /// </summary>
        public void StartReader()
        {
            int ret = SensorSdkApi.StartReader(LoadFilePath, MainSyncTopic);
            Debug.Log($"StartReader {LoadFilePath} {MainSyncTopic} return :{ret}");
            ReaderSwitch = ret == 0;
            Update();
        }

        public void StopReader()
        {
            int ret = SensorSdkApi.StopReader();
            Debug.Log($"StopReader return :{ret}");
            ReaderSwitch = false;
            Update();
        }

        public void Play()
        {
            SensorSdkApi.Play();
        }

        public void Pause()
        {
            SensorSdkApi.Pause();
        }

        /// <summary>
        /// Moves by count frames, back when negative; the SDK clamps it to the record.
        /// </summary>
        public void SkipFrame(int count)
        {
            SensorSdkApi.SkipFrame(count);
        }

        public void UpdatePlayerStatus()
        {
            var status = SensorSdkApi.GetReaderStatus();
            TotalFrameCount = status.totalFrameCount;
            CurrentFrameIndex = status.currentFrameIndex;
            CurrentTimestamp = status.currentTimestamp;
            IsPlaying = status.isPlaying;
        }

        /// <summary>
        /// Loading progress of the open record, 0-100.
        /// </summary>
        public uint GetProgress()
        {
            return SensorSdkApi.GetReaderStatus().progress;
        }

        /// <summary>
        /// Follows the SDK's loading state; called each frame by the repository.
        /// </summary>
        public void Update()
        {
            LoadingSwitch = ReaderSwitch && SensorSdkApi.GetReaderStatus().loading;
        }
    }
}
