/*
 * Keeps exactly one of two camera objects active, following the global EDL setting: the EDL camera
 * when it is on, the point-cloud camera otherwise. Start subscribes to the change event and then
 * applies the current setting once. OnDestroy unsubscribes, so the dispatcher keeps no handler for
 * a destroyed object.
 */
using Assets.Libs.Util.Event;
using Assets.Scrips.Modules.RsConfig;
using Assets.Scrips.Modules.RsModules.Event;
using UnityEngine;

namespace Assets.PostBlendKit
{ 
    /// <summary>
    /// 摄像机Manager
    /// </summary>
    public class CameraManger : MonoBehaviour
    {
        public GameObject pointCloudCamera;
        public GameObject edlCamera;

        // Start is called before the first frame update
        void Start()
        {
            AddEvent();
            //初始化 相机状态
            OnEdlEnableChange();
        }

        private void AddEvent()
        {
            EventDispatcher.AddEventListener(EventConst.OnEdlEnableChange, OnEdlEnableChange);
        }

        private void RemoveEvent()
        {
            EventDispatcher.RemoveEventListener(EventConst.OnEdlEnableChange, OnEdlEnableChange);
        }

        void OnDestroy()
        {
            RemoveEvent();
        }

        private void OnEdlEnableChange()
        {
            //切换相机
            ConfigGlobal config = Libs.Core.Singleton<ConfigGlobal>.Instance;
            // Both cameras must be assigned in the inspector; an unassigned one makes this line
            // throw.
            pointCloudCamera.SetActive(!config.edlEnable);
            edlCamera.SetActive(config.edlEnable);
        }
    }
}
