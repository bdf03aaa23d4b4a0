using System.Collections.Concurrent;
using System.Collections.Generic;
using Assets.Plugins.SensorSdk.Scripts;

namespace Assets.Scrips.Modules.RsModules.Repository.SuperSensor.Data.SensorSdk
{
    /// <summary>
    /// The devices the SDK has reported, each with its last event, in the order first seen.
    /// Events arrive on the SDK's thread and are applied on the main thread by Update.
    /// </summary>
    public class DeviceData
    {
        private readonly ConcurrentQueue<SdkDeviceEvent> _eventQueue = new ConcurrentQueue<SdkDeviceEvent>();
        private readonly List<SdkDeviceEvent> _deviceList = new List<SdkDeviceEvent>();

        /// <summary>
        /// The SDK's device callback, on the SDK's thread.
        /// </summary>
        public void OnSdkDeviceEvent(SdkDeviceEvent eventIn)
        {
            _eventQueue.Enqueue(eventIn);
        }

        /// <summary>
        /// Applies the queued events; true when there was any.
        /// </summary>
        public bool Update()
        {
            bool changed = false;
            while (_eventQueue.TryDequeue(out var deviceEvent))
            {
                changed = true;
                int index = _deviceList.FindIndex(d => d.GetUuid() == deviceEvent.GetUuid());
                if (index < 0)
                {
                    _deviceList.Add(deviceEvent);
                }
                else
                {
                    _deviceList[index] = deviceEvent;
                }
            }

            return changed;
        }

        public List<SdkDeviceEvent> GetDeviceList()
        {
            return new List<SdkDeviceEvent>(_deviceList);
        }

        /// <summary>
        /// op 1 opens the device, 0 closes it; 0 is returned on success.
        /// </summary>
        public int OperatorDevice(string uuid, byte op)
        {
            return SensorSdkApi.OperatorDevice(uuid, op);
        }

        public void Clear()
        {
            _eventQueue.Clear();
            _deviceList.Clear();
        }
    }
}
