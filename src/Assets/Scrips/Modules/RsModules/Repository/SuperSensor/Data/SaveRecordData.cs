using System.Collections.Generic;
using System.Linq;
using Assets.Libs.Common;
using Assets.Libs.Core;
using Assets.Plugins.SensorSdk.Scripts;
using UnityEngine;

namespace Assets.Scrips.Modules.RsModules.Repository.SuperSensor.Data
{
    /// <summary>
    /// Recording through the SDK: where, which topics, which file format, and whether it runs.
    /// </summary>
    public class SaveRecordData
    {
        private string _saveDirectory;

        /// <summary>
        /// The folder new records go to; PathManager's default data folder until one is chosen.
        /// </summary>
        public string SaveDirectory
        {
            get { return _saveDirectory ??= Singleton<PathManager>.Instance.DefaultDataDirectory(); }
            set { _saveDirectory = value; }
        }

        public string FileFormat { get; set; } = string.Empty;

        /// <summary>
        /// True while a record is being written.
        /// </summary>
        public bool WriteSwitch { get; private set; }

        public List<TopicConfigData> GetTopicConfigDataList()
        {
            return SensorSdkApi.GetTopicConfigList().Select(t => new TopicConfigData
            {
                topic = t.topic,
                type = t.type,
                compressedTypeList = t.compressedTypes
            }).ToList();
        }

        public List<string> GetFileFormatList()
        {
            return SensorSdkApi.GetFileFormatList();
        }

        /// <summary>
        /// Starts a new record of the chosen topics in SaveDirectory, in FileFormat.
        /// </summary>
        public void StartWriter(List<TopicSettingData> list)
        {
            int ret = SensorSdkApi.StartWriter(SaveDirectory, FileFormat, list.Select(t => t.topic).ToList(),
                list.Select(t => t.compressedType).ToList());
            Debug.Log($"StartWriter {SaveDirectory} {FileFormat} topics:{list.Count} return :{ret}");
            WriteSwitch = ret == 0;
        }

        public void StopWriter()
        {
            int ret = SensorSdkApi.StopWriter();
            Debug.Log($"StopWriter return :{ret}");
            WriteSwitch = false;
        }
    }
}
