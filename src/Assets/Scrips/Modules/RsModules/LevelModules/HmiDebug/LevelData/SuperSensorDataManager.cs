/*
 * Data manager built around an Init and Dispose pair: Init calls AddEvent and Dispose calls
 * RemoveEvent, so each Init should be matched by exactly one Dispose to keep those two hooks
 * balanced. Update is the per-frame hook and does no work.
 */
using System;
using Assets.Libs.Common;
using Assets.Libs.Util.Event;
using Assets.Plugins.SensorSdk.Scripts;
using Assets.Scrips.Modules.RsConfig;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor.Data.BaseData;

namespace Assets.Scrips.Modules.RsModules.LevelModules.HmiDebug.LevelData
{
    /// <summary>
    /// 数据管理
    /// </summary>
    public class SuperSensorDataManager : IDisposable
    {
        private float _recordTime;

        public void Init()
        {
            AddEvent();
        }

        public void Update()
        {

        }

        public void Dispose()
        {
            RemoveEvent();
        }

        private void AddEvent()
        {
        }

        private void RemoveEvent()
        {
        }
    }
}
