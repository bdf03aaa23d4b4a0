/*
 * Data manager whose Init resets the record time to zero; Update and Dispose are lifecycle hooks
 * that do no work.
 */
using System;
using Assets.Libs.Core;
using Assets.Libs.Util.Event;

namespace Assets.Scrips.Modules.RsModules.LevelModules.Main.LevelData
{
    /// <summary>
    /// 数据管理
    /// </summary>
    public class GlobalDataManager : IDisposable
    {
        private float _recordTime;

        public void Init()
        {
            _recordTime = 0;
        }

        public void Update()
        {

        }

        public void Dispose()
        {
        }
    }
}
