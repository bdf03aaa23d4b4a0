/*
 * Event key LoadingLevel uses to broadcast scene-load progress as float.
 */
namespace Assets.Scrips.Modules.RsEvent {
    public class EventConstGlobal {
        /// <summary>
        /// 场景加载进度变化
        /// </summary>
        public const string OnSceneLevelProgressChange = "OnSceneLevelProgressChange";
    }
}
