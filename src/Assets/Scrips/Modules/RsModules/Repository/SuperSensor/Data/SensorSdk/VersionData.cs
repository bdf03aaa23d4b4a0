using Assets.Plugins.SensorSdk.Scripts;

namespace Assets.Scrips.Modules.RsModules.Repository.SuperSensor.Data.SensorSdk
{
    /// <summary>
    /// The SDK's version, read once the SDK has started; empty before.
    /// </summary>
    public class VersionData
    {
        private string _sdkVersion = string.Empty;

        public void Init()
        {
            _sdkVersion = SensorSdkApi.GetVersion();
        }

        public string GetSdkVersion()
        {
            return _sdkVersion;
        }
    }
}
