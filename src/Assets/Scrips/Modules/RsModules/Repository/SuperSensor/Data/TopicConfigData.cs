using System.Collections.Generic;

namespace Assets.Scrips.Modules.RsModules.Repository.SuperSensor.Data
{
    /// <summary>
    /// A topic the SDK can record: its name, its message type and its compression choices.
    /// </summary>
    public class TopicConfigData
    {
        public string topic;

        public string type;

        public List<string> compressedTypeList;
    }

    /// <summary>
    /// A topic chosen for recording, with the chosen compression.
    /// </summary>
    public class TopicSettingData
    {
        public string topic;

        public string compressedType;
    }
}
