// Stand-in for the sensor maker's SDK and its device, written for this project: the SDK and the
// hardware behind it cannot be had. The event the SDK raises when a device comes or goes.
namespace Assets.Plugins.SensorSdk.Scripts
{
    /// <summary>
    /// A device's uuid and its state: eventType 1 online, 0 offline.
    /// </summary>
    public struct SdkDeviceEvent
    {
        public string uuid;
        public int eventType;

        public SdkDeviceEvent(string uuidIn, int eventTypeIn)
        {
            uuid = uuidIn;
            eventType = eventTypeIn;
        }

        public string GetUuid()
        {
            return uuid;
        }
    }
}
