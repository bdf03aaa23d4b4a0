/*
 * Builds the sensor view's UI. Init finds the UIBase root, stores its UICamera in the repository
 * for panels such as TooltipPanel, and registers each panel from a layer child of PointCloudView
 * by path. After initialization every panel is disabled. The main, 3D interaction and image
 * texture panels are then shown again by firing OnShowRendering4DPanel, which this manager handles
 * with the base class's AlivePresenter. Other panels appear later, through that event or their own
 * show events.
 */
using Assets.Libs.Core;
using Assets.Libs.Core.Base.Managers;
using Assets.Libs.Util.Event;
using Assets.Scrips.Modules.RsModules.Event;
using Assets.Scrips.Modules.RsModules.LevelModules.Dispatch.UIPresenters.Common;
using Assets.Scrips.Modules.RsModules.LevelModules.Dispatch.UIPresenters.ExecutorControl;
using Assets.Scrips.Modules.RsModules.LevelModules.Dispatch.UIPresenters.Setting;
using Assets.Scrips.Modules.RsModules.LevelModules.SuperSensor.UIPresenters.SuperSensor;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor;
using UnityEngine;

namespace Assets.Scrips.Modules.RsModules.LevelModules.HmiDebug.UIPresenters
{
    public class SuperSensorUiManager : BasePresenterManager
    {
        private Transform _parent;
        
        protected override void Init()
        {
            base.Init();
            
            // Init needs an active UIBase object with a UICamera child; only the PointCloudView
            // lookup below is checked for null.
            Transform uiRoot = GameObject.Find("UIBase").transform;
            // Set before any panel is added, so panels that read the camera during initialization
            // find it.
            Singleton<SuperSensorRepository>.Instance.SceneCamera.uiCamera = uiRoot.Find("UICamera").GetComponent<Camera>();
            
            _parent = uiRoot.Find("PointCloudView");

            if (_parent == null)
            {
                // Returning here leaves the manager with no panels registered.
                Debug.LogError("Rendering4DUiManager init parent is null ... ");
                return;
            }

            // Each path is a layer name, a slash and the panel object's name, e.g.
            // MainLayer/SuperSensorMainPanel.
            AddPresenter<SuperSensorMainPanel>(SuperSensorUiPresenterName.SuperSensorMainPanel,
                _parent.Find(UiLayer.MainLayer + "/SuperSensorMainPanel"));

            AddPresenter<ThreeDInteractionPanel>(SuperSensorUiPresenterName.ThreeDInteractionPanel,
                _parent.Find(UiLayer.MainLayer + "/ThreeDInteractionPanel"));

            AddPresenter<ImageTexturePanel>(SuperSensorUiPresenterName.ImageTexturePanel,
                _parent.Find(UiLayer.MainLayer + "/ImageTexturePanel"));

            // Window-layer panels are added but not shown at start-up.
            AddPresenter<PlayerPanel>(SuperSensorUiPresenterName.PlayerPanel,
                _parent.Find(UiLayer.WindowLayer + "/PlayerPanel"));
            
            AddPresenter<LoadDataPanel>(SuperSensorUiPresenterName.LoadDataPanel,
                _parent.Find(UiLayer.WindowLayer + "/LoadDataPanel"));

            AddPresenter<SaveDataPanel>(SuperSensorUiPresenterName.SaveDataPanel,
                _parent.Find(UiLayer.WindowLayer + "/SaveDataPanel"));

            AddPresenter<DeviceMangerPanel>(SuperSensorUiPresenterName.DeviceMangerPanel,
                _parent.Find(UiLayer.WindowLayer + "/DeviceMangerPanel"));

            // Hint and alert panels sit in the common window layer and show themselves through
            // their own events.
            AddPresenter<HintPanel>(SuperSensorUiPresenterName.HintPanel,
                _parent.Find(UiLayer.CommonWindowLayer + "/HintPanel"));

            AddPresenter<AlertPanel>(SuperSensorUiPresenterName.AlertPanel,
                _parent.Find(UiLayer.CommonWindowLayer + "/AlertPanel"));

            // Loading, loading-data and tooltip panels share the loading layer.
            AddPresenter<LoadingPanel>(SuperSensorUiPresenterName.LoadingPanel,
                _parent.Find(UiLayer.LoadingLayer + "/LoadingPanel"));
            
            AddPresenter<LoadingDataPanel>(SuperSensorUiPresenterName.LoadingDataPanel,
                _parent.Find(UiLayer.LoadingLayer + "/LoadingDataPanel"));
            
            AddPresenter<TooltipPanel>(SuperSensorUiPresenterName.TooltipPanel,
                _parent.Find(UiLayer.LoadingLayer + "/TooltipPanel"));
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            
            // All panels are hidden first, so only the three triggered below end up visible.
            DisableAll();
            
            // These triggers reach AlivePresenter only if AddEvent has subscribed it by this
            // point.
            EventDispatcher.TriggerEvent(EventConst.OnShowRendering4DPanel, SuperSensorUiPresenterName.SuperSensorMainPanel, true);
            EventDispatcher.TriggerEvent(EventConst.OnShowRendering4DPanel, SuperSensorUiPresenterName.ThreeDInteractionPanel, true);
            EventDispatcher.TriggerEvent(EventConst.OnShowRendering4DPanel, SuperSensorUiPresenterName.ImageTexturePanel, true);
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            // The event carries a panel key and a flag for showing or hiding it.
            EventDispatcher.AddEventListener<string, bool>(EventConst.OnShowRendering4DPanel, AlivePresenter);
        }

        protected override void RemoveEvent()
        {
            base.RemoveEvent();
            EventDispatcher.RemoveEventListener<string, bool>(EventConst.OnShowRendering4DPanel, AlivePresenter);
        }

        protected override void PreDispose()
        {
            base.PreDispose();
        }
    }
}
