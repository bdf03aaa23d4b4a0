/*
 * String key for the global panel show event, matching its own name.
 */
namespace Assets.Scrips.Modules.RsModules.Event {
    public class EventConstGlobal {
        /// <summary>
        /// 全局Panel打开关闭
        /// </summary>
        public const string OnShowGlobalPanel = "OnShowGlobalPanel";
    }
}
