/*
 * Drives the top-left toolbar of the sensor view. It binds buttons and a point-size slider found
 * by path under parent, writes user choices into the shared ConfigGlobal singleton and pushes the
 * display switches to SensorSdkApi.SetShowConfig. It also asks other panels to open, or tooltips
 * to show, through EventDispatcher. Point size flows one way: clicks and slider moves write
 * config.pointSize and raise OnPointSizeChange, and the handler for that event redraws the slider
 * and label. Enable copies the config and language state back into the widgets, while Update
 * blinks the stop-recording image. Listener and event hookups are added and removed in matching
 * pairs.
 */
using Assets.Libs.Core;
using Assets.Libs.Core.Base.Presenters;
using Assets.Libs.Util.Event;
using Assets.Plugins.SensorSdk.Scripts;
using Assets.Scrips.Modules.RsConfig;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor;
using Assets.Scrips.GarraRen;
using Assets.Scrips.Modules.RsModules.Event;
using Assets.Scrips.Modules.RsModules.LevelModules.HmiDebug.UIPresenters;
using Assets.Scripts.Modules.RsLanguage;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace Assets.Scrips.Modules.RsModules.LevelModules.SuperSensor.UIPresenters.SuperSensor
{
    public class SuperSensorMainPanel : BaseUiFramePresenter
    {
        /// <summary>
        /// 是否是修改值, 防止触发滑动的事件
        /// </summary>
        private bool _isUpdateValue;

        /// <summary>
        /// 按钮
        /// </summary>
        private Button _buttonSetting;

        /// <summary>
        /// The Image fields named ...Select are checkmark overlays whose enabled flag mirrors a
        /// ConfigGlobal switch; the buttons themselves hold no state.
        /// </summary>
        private Button _buttonDeviceSetting;
        private Button _buttonRgbImageEnable;
        private Image _buttonRgbImageSelect;
        private Slider _sliderPointsSize;
        private TMPro.TMP_Text _textPointsSize;
        private Button _buttonTextPointsSize;
        private Button _buttonLanguageSwitchEn;
        private Button _buttonLanguageSwitchCn;
        private Button _buttonSaveStart;
        private Button _buttonSaveStop;
        /// <summary>
        /// Toggled on and off by StopWriteAnim to make the stop-recording button blink.
        /// </summary>
        private Image _saveStopImage;
        private Button _buttonLoadStart;
        private Button _buttonFrameEnable;
        private Image _buttonFrameEnableSelect;
        private Button _buttonSlamEnable;
        private Image _buttonSlamEnableSelect;

        /// <summary>
        /// 停止写入文件时的tick值
        /// </summary>
        private int _tickCountStopWriteAnim;

        /// <summary>
        /// Camera used to turn a tooltip anchor's world position into screen coordinates in
        /// ShowTooltipEvent.
        /// </summary>
        private Camera _uiCamera;

        /// <summary>
        /// Cached in OnInitialized and read by SetSdkShowConfig, so the SDK push needs
        /// OnInitialized to have run first or it dereferences a null field.
        /// </summary>
        private ConfigGlobal _config;

        /// <summary>
        /// The same SuperSensorRepository singleton instance that other methods reach through
        /// Singleton; it is used here only to set the rendered point cloud size.
        /// </summary>
        private SuperSensorRepository _model;

        protected override void InitComponent()
        {
            // Every lookup is a path relative to parent, so renaming or moving an object in the
            // hierarchy makes Find return null and GetComponent throw. The GameObject names also
            // drive the tooltip switch in ShowTooltipEvent.
            _buttonDeviceSetting = parent.Find("TopLeft/ButtonDeviceSetting").GetComponent<Button>();
            _buttonSetting = parent.Find("TopLeft/ButtonSensorSetting").GetComponent<Button>();
            _buttonRgbImageEnable = parent.Find("TopLeft/ButtonRgbImageEnable").GetComponent<Button>();
            _buttonRgbImageSelect = parent.Find("TopLeft/ButtonRgbImageEnable/Select").GetComponent<Image>();
            _sliderPointsSize = parent.Find("TopLeft/SliderParent/Slider").GetComponent<Slider>();
            _textPointsSize = parent.Find("TopLeft/SliderParent/Text (TMP)").GetComponent<TMPro.TMP_Text>();
            _buttonTextPointsSize = parent.Find("TopLeft/SliderParent/ButtonTextPointsSize").GetComponent<Button>();
            _buttonLanguageSwitchEn = parent.Find("TopLeft/ButtonLanguageSwitchEn").GetComponent<Button>();
            // The Cn button is nested inside the En button, so SystemLanguageChange can lay it
            // over its parent by activating it, and hide it to reveal the parent.
            _buttonLanguageSwitchCn = parent.Find("TopLeft/ButtonLanguageSwitchEn/ButtonLanguageSwitchCn")
                .GetComponent<Button>();
            _buttonSaveStart = parent.Find("TopLeft/ButtonSaveStart").GetComponent<Button>();
            // The stop button is likewise a child of the start button and is shown only while
            // recording is on.
            _buttonSaveStop = parent.Find("TopLeft/ButtonSaveStart/ButtonSaveStop").GetComponent<Button>();
            _saveStopImage = parent.Find("TopLeft/ButtonSaveStart/ButtonSaveStop/Image").GetComponent<Image>();
            _buttonLoadStart = parent.Find("TopLeft/ButtonLoadStart").GetComponent<Button>();
            _buttonFrameEnable = parent.Find("TopLeft/ButtonFrameEnable").GetComponent<Button>();
            _buttonFrameEnableSelect = parent.Find("TopLeft/ButtonFrameEnable/Select").GetComponent<Image>();
            _buttonSlamEnable = parent.Find("TopLeft/ButtonSlamEnable").GetComponent<Button>();
            _buttonSlamEnableSelect = parent.Find("TopLeft/ButtonSlamEnable/Select").GetComponent<Image>();
        }

        protected override void OnInitialized()
        {
            // The stop button starts hidden until OnStartWriteChange reports that writing has
            // begun.
            _buttonSaveStop.gameObject.SetActive(false);
            // Seeds the blink timer so the first toggle happens no sooner than 400 ms later.
            _tickCountStopWriteAnim = System.Environment.TickCount;
            _uiCamera = Singleton<SuperSensorRepository>.Instance.SceneCamera.uiCamera;
            _config = Singleton<ConfigGlobal>.Instance;
            _model = Singleton<SuperSensorRepository>.Instance;
        }

        protected override void AddListener()
        {
            // The sensor-setting button is wired to OnBtnExitEnvClick, which has an empty body.
            _buttonSetting.onClick.AddListener(OnBtnExitEnvClick);
            _buttonDeviceSetting.onClick.AddListener(OnButtonDeviceSettingClick);
            _buttonRgbImageEnable.onClick.AddListener(OnButtonRgbImageEnableClick);
            _sliderPointsSize.onValueChanged.AddListener(OnSliderPointsSizeChange);
            _buttonTextPointsSize.onClick.AddListener(OnButtonTextPointsSizeClick);
            _buttonLanguageSwitchEn.onClick.AddListener(OnLanguageSwitchEnClick);
            _buttonLanguageSwitchCn.onClick.AddListener(OnLanguageSwitchCnClick);
            _buttonSaveStart.onClick.AddListener(OnSaveStartClick);
            _buttonSaveStop.onClick.AddListener(OnSaveStopClick);
            _buttonLoadStart.onClick.AddListener(OnLoadStartClick);
            _buttonFrameEnable.onClick.AddListener(OnFrameClick);
            _buttonSlamEnable.onClick.AddListener(OnButtonSlamEnableClick);
            // Tooltip hover hooks are added last and removed last in RemoveListener, keeping the
            // two methods symmetric.
            AddEventTooltip();
        }

        protected override void RemoveListener()
        {
            _buttonSetting.onClick.RemoveListener(OnBtnExitEnvClick);
            _buttonDeviceSetting.onClick.RemoveListener(OnButtonDeviceSettingClick);
            _buttonRgbImageEnable.onClick.RemoveListener(OnButtonRgbImageEnableClick);
            _sliderPointsSize.onValueChanged.RemoveListener(OnSliderPointsSizeChange);
            _buttonTextPointsSize.onClick.RemoveListener(OnButtonTextPointsSizeClick);
            _buttonLanguageSwitchEn.onClick.RemoveListener(OnLanguageSwitchEnClick);
            _buttonLanguageSwitchCn.onClick.RemoveListener(OnLanguageSwitchCnClick);
            _buttonSaveStart.onClick.RemoveListener(OnSaveStartClick);
            _buttonSaveStop.onClick.RemoveListener(OnSaveStopClick);
            _buttonLoadStart.onClick.RemoveListener(OnLoadStartClick);
            _buttonFrameEnable.onClick.RemoveListener(OnFrameClick);
            _buttonSlamEnable.onClick.RemoveListener(OnButtonSlamEnableClick);
            RemoveEventTooltip();
        }

        public override void Update()
        {
            // Runs every frame, even while the stop button is hidden; the method throttles itself
            // to one toggle per 400 ms.
            StopWriteAnim();
        }

        protected override void AddEvent()
        {
            // This panel listens to the same OnPointSizeChange event that it raises itself, so a
            // change from any source redraws the slider and label.
            EventDispatcher.AddEventListener(EventConst.OnPointSizeChange, OnPointSizeChange);
            EventDispatcher.AddEventListener(EventConst.OnWriteSwitchChange, OnStartWriteChange);
            EventDispatcher.AddEventListener(EventConst.SystemLanguageChange, SystemLanguageChange);
        }

        protected override void RemoveEvent()
        {
            EventDispatcher.RemoveEventListener(EventConst.OnPointSizeChange, OnPointSizeChange);
            EventDispatcher.RemoveEventListener(EventConst.OnWriteSwitchChange, OnStartWriteChange);
            EventDispatcher.RemoveEventListener(EventConst.SystemLanguageChange, SystemLanguageChange);
        }


        #region Listener

        /// <summary>
        /// 滑动点云大小
        /// </summary>
        private void OnSliderPointsSizeChange(float value)
        {
            // Set by OnPointSizeChange while it assigns the slider value. Without this guard, the
            // programmatic assignment would come back here as a user move.
            if (_isUpdateValue)
            {
                return;
            }

            var config = Singleton<ConfigGlobal>.Instance;
            // Equals on the float skips redundant writes and avoids raising the event when the
            // value did not change.
            if (!config.pointSize.Equals(value))
            {
                config.pointSize = value;
                EventDispatcher.TriggerEvent(EventConst.OnPointSizeChange);
            }
        }

        /// <summary>
        /// 鼠标点击 sliderValue 图标触发
        /// </summary>
        private void OnButtonTextPointsSizeClick()
        {
            // Clicking the numeric label resets the size to ConfigGlobal.PointSizeDefault. The
            // redraw happens through the event handler, not here.
            var config = Singleton<ConfigGlobal>.Instance;
            if (!config.pointSize.Equals(ConfigGlobal.PointSizeDefault))
            {
                config.pointSize = ConfigGlobal.PointSizeDefault;
                EventDispatcher.TriggerEvent(EventConst.OnPointSizeChange);
            }
        }

        private void OnPointSizeChange()
        {
            _isUpdateValue = true;
            var config = Singleton<ConfigGlobal>.Instance;
            // The label shows the position of the size within the slider range rather than the raw
            // size. For example, with a range of 0 to 2 and pointSize 1.5, (1.5 - 0) / (2 - 0) =
            // 0.75 prints as "0.8" with F1.
            float minValue = _sliderPointsSize.minValue;
            float maxValue = _sliderPointsSize.maxValue;
            string normalValue = ((config.pointSize - minValue) / (maxValue - minValue)).ToString("F1");
            _textPointsSize.text = normalValue;
            // Assigning value may raise onValueChanged, which the _isUpdateValue flag above turns
            // into a no-op. The flag is cleared again right after.
            _sliderPointsSize.value = config.pointSize;
            _isUpdateValue = false;
        }

        /// <summary>
        /// 开始写入状态发生改变
        /// </summary>
        private void OnStartWriteChange()
        {
            // Shows the stop button exactly while the repository's WriteSwitch is true, so the UI
            // follows the recorder's state and not the click.
            var active = Singleton<SuperSensorRepository>.Instance.SaveRecordData.WriteSwitch;
            _buttonSaveStop.gameObject.SetActive(active);
        }

        /// <summary>
        /// 停止写入动画
        /// </summary>
        private void StopWriteAnim()
        {
            var tickCount = System.Environment.TickCount;
            // Uses the elapsed-ticks difference, so it keeps working when TickCount wraps under
            // the default unchecked arithmetic. At 400 ms per toggle, the image completes one
            // on/off cycle every 800 ms.
            if (tickCount - _tickCountStopWriteAnim < 400)
            {
                return;
            }

            _tickCountStopWriteAnim = tickCount;
            _saveStopImage.enabled = !_saveStopImage.enabled;
        }

        public override void Enable()
        {
            // Brings every widget back in line with the current config after the panel is shown.
            // It also calls SetSdkShowConfig three times, through the three Update methods.
            base.Enable();
            SystemLanguageChange();
            UpdateEnableRgbCamera();
            OnPointSizeChange();
            UpdateFramePointCloudEnable();
            UpdateSlamPointCloudEnable();
        }

        protected override void PreDispose()
        {
        }

        private void UpdateEnableRgbCamera()
        {
            var config = Singleton<ConfigGlobal>.Instance;
            // Reflects the config flag in the checkmark, then sends the full set of display
            // switches to the SDK and tells listeners the RGB window state may have changed.
            _buttonRgbImageSelect.enabled = config.enableSensorRgbCamera;
            SetSdkShowConfig();

            EventDispatcher.TriggerEvent(EventConst.UpdateWindowRgbCameraEnableChange);
        }

        private void UpdateFramePointCloudEnable()
        {
            var config = Singleton<ConfigGlobal>.Instance;
            _buttonFrameEnableSelect.enabled = config.enableFramePointCloud;
            // Frame and SLAM updates log the flag they apply and otherwise follow the same
            // pattern: checkmark, SDK push, notification event.
            Debug.Log($"enableFrame : {config.enableFramePointCloud}");
            SetSdkShowConfig();

            EventDispatcher.TriggerEvent(EventConst.UpdateFramePointCloudEnableChange);
        }

        private void UpdateSlamPointCloudEnable()
        {
            var config = Singleton<ConfigGlobal>.Instance;
            _buttonSlamEnableSelect.enabled = config.enableSlamPointCloud;
            Debug.Log($"enableSlam : {config.enableSlamPointCloud}");
            SetSdkShowConfig();
            EventDispatcher.TriggerEvent(EventConst.UpdateSlamPointCloudEnableChange);
        }

        /// <summary>
        /// 点击开启SensorMain 的 rgbCamera
        /// </summary>
        private void OnButtonRgbImageEnableClick()
        {
            var config = Singleton<ConfigGlobal>.Instance;
            // Flips the RGB camera switch and resets windowCameraFullScreenType to 0 before the
            // change is applied and broadcast.
            config.enableSensorRgbCamera = !config.enableSensorRgbCamera;
            config.windowCameraFullScreenType = 0;
            UpdateEnableRgbCamera();
        }

        /// <summary>
        /// 点击加载 load 按钮
        /// </summary>
        private void OnLoadStartClick()
        {
            // Load, save and device buttons do not open panels themselves. They raise
            // OnShowRendering4DPanel with a panel name and true, and a listener elsewhere opens
            // the panel.
            EventDispatcher.TriggerEvent<string, bool>(EventConst.OnShowRendering4DPanel, SuperSensorUiPresenterName.LoadDataPanel, true);
        }

        /// <summary>
        /// 停止写入数据
        /// </summary>
        private void OnSaveStopClick()
        {
            // Only asks the writer to stop; the stop button is hidden later, when
            // OnWriteSwitchChange fires and OnStartWriteChange reads WriteSwitch.
            Singleton<SuperSensorRepository>.Instance.SaveRecordData.StopWriter();
        }

        /// <summary>
        /// 点击save 按钮显示
        /// </summary>
        private void OnSaveStartClick()
        {
            EventDispatcher.TriggerEvent<string, bool>(EventConst.OnShowRendering4DPanel, SuperSensorUiPresenterName.SaveDataPanel, true);
        }

        private void OnLanguageSwitchCnClick()
        {
            // The Cn button is visible only while the language is Ch, so clicking it switches to
            // En. Clicking the En button underneath switches to Ch.
            LanguageModel.CurLanguage = Language.En;
        }

        private void OnLanguageSwitchEnClick()
        {
            LanguageModel.CurLanguage = Language.Ch;
        }


        /// <summary>
        /// 点击按钮 frame 的搜索按钮
        /// </summary>
        private void OnFrameClick()
        {
            var config = Singleton<ConfigGlobal>.Instance;
            // Frame and SLAM are mutually exclusive: each click sets one flag and clears the
            // other. Both checkmarks are then refreshed, so SetShowConfig is called twice.
            config.enableFramePointCloud = true;
            config.enableSlamPointCloud = false;
            UpdateFramePointCloudEnable();
            UpdateSlamPointCloudEnable();
            // Frame mode renders at the default point size, while SLAM mode below uses a fixed
            // 0.0001f. This size goes to the repository directly and does not change
            // config.pointSize or the slider.
            _model.SetPointCloudSize(ConfigGlobal.PointSizeDefault);
        }

        /// <summary>
        /// 点击按钮slam 的搜索按钮
        /// </summary>
        private void OnButtonSlamEnableClick()
        {
            var config = Singleton<ConfigGlobal>.Instance;
            config.enableFramePointCloud = false;
            config.enableSlamPointCloud = true;
            UpdateFramePointCloudEnable();
            UpdateSlamPointCloudEnable();
            _model.SetPointCloudSize(0.0001f);
        }


        private void OnBtnExitEnvClick()
        {
        }

        private void OnButtonDeviceSettingClick()
        {
            var config = Singleton<ConfigGlobal>.Instance;
            // Ignores the click until the SDK has reported initialization through config.sdkInit,
            // so the device panel cannot be opened before that.
            if (!config.sdkInit)
            {
                return;
            }

            EventDispatcher.TriggerEvent<string, bool>(EventConst.OnShowRendering4DPanel, SuperSensorUiPresenterName.DeviceMangerPanel, true);
        }

        #endregion


        #region Tooltip

        private void AddEventTooltip()
        {
            // Each hovered button sends its PointerEventData to one shared pair of handlers, which
            // tell the buttons apart by GameObject name.
            _buttonDeviceSetting.gameObject.AddGameObjectTriggerHoverOver(ShowTooltipEvent, HideTooltipEvent);
            _buttonLanguageSwitchEn.gameObject.AddGameObjectTriggerHoverOver(ShowTooltipEvent, HideTooltipEvent);
            _buttonLanguageSwitchCn.gameObject.AddGameObjectTriggerHoverOver(ShowTooltipEvent, HideTooltipEvent);
            _buttonRgbImageEnable.gameObject.AddGameObjectTriggerHoverOver(ShowTooltipEvent, HideTooltipEvent);
            _buttonSaveStart.gameObject.AddGameObjectTriggerHoverOver(ShowTooltipEvent, HideTooltipEvent);
            _buttonSaveStop.gameObject.AddGameObjectTriggerHoverOver(ShowTooltipEvent, HideTooltipEvent);
            _buttonLoadStart.gameObject.AddGameObjectTriggerHoverOver(ShowTooltipEvent, HideTooltipEvent);
            _buttonFrameEnable.gameObject.AddGameObjectTriggerHoverOver(ShowTooltipEvent, HideTooltipEvent);
            _buttonSlamEnable.gameObject.AddGameObjectTriggerHoverOver(ShowTooltipEvent, HideTooltipEvent);
            _buttonTextPointsSize.gameObject.AddGameObjectTriggerHoverOver(ShowTooltipEvent, HideTooltipEvent);
        }

        private void RemoveEventTooltip()
        {
            // Each removal is null-checked, so teardown still completes if some lookups in
            // InitComponent never assigned their field.
            if (_buttonDeviceSetting != null)
            {
                _buttonDeviceSetting.gameObject.RemoveGameObjectTriggerHoverOver();
            }

            if (_buttonLanguageSwitchEn != null)
            {
                _buttonLanguageSwitchEn.gameObject.RemoveGameObjectTriggerHoverOver();
            }

            if (_buttonLanguageSwitchCn != null)
            {
                _buttonLanguageSwitchCn.gameObject.RemoveGameObjectTriggerHoverOver();
            }

            if (_buttonRgbImageEnable != null)
            {
                _buttonRgbImageEnable.gameObject.RemoveGameObjectTriggerHoverOver();
            }

            if (_buttonSaveStart != null)
            {
                _buttonSaveStart.gameObject.RemoveGameObjectTriggerHoverOver();
            }

            if (_buttonSaveStop != null)
            {
                _buttonSaveStop.gameObject.RemoveGameObjectTriggerHoverOver();
            }

            if (_buttonLoadStart != null)
            {
                _buttonLoadStart.gameObject.RemoveGameObjectTriggerHoverOver();
            }

            if (_buttonFrameEnable != null)
            {
                _buttonFrameEnable.gameObject.RemoveGameObjectTriggerHoverOver();
            }

            if (_buttonSlamEnable != null)
            {
                _buttonSlamEnable.gameObject.RemoveGameObjectTriggerHoverOver();
            }

            if (_buttonTextPointsSize != null)
            {
                _buttonTextPointsSize.gameObject.RemoveGameObjectTriggerHoverOver();
            }
        }


        /// <summary>
        /// 显示tooltip
        /// </summary>
        /// <param name="data"></param>
        private void ShowTooltipEvent(PointerEventData data)
        {
            // pointerEnter is the object under the pointer. If that is a child such as a Select
            // image, its name matches no case and no tooltip is shown.
            var go = data.pointerEnter;
            if (go == null)
            {
                return;
            }

            var trans = go.transform;
            string goName = go.name;

            var outStr = string.Empty;
            switch (goName)
            {
                case "ButtonDeviceSetting":
                    outStr = LanguageModel.GetCurLanguageValue(LanguageKey.DeviceManager);
                    break;

                case "ButtonLanguageSwitchEn":
                    // The En button's tooltip reads the Ch key and the Cn button's reads the En
                    // key, naming the language each click switches to.
                    outStr = LanguageModel.GetCurLanguageValue(LanguageKey.Ch);
                    break;

                case "ButtonLanguageSwitchCn":
                    outStr = LanguageModel.GetCurLanguageValue(LanguageKey.En);
                    break;

                case "ButtonRgbImageEnable":
                    outStr = LanguageModel.GetCurLanguageValue(LanguageKey.RgbaImage);
                    break;

                case "ButtonSaveStart":
                    outStr = LanguageModel.GetCurLanguageValue(LanguageKey.RecordedData);
                    break;

                case "ButtonSaveStop":
                    outStr = LanguageModel.GetCurLanguageValue(LanguageKey.StopRecordingData);
                    break;

                case "ButtonLoadStart":
                    outStr = LanguageModel.GetCurLanguageValue(LanguageKey.PlayData);
                    break;

                case "ButtonFrameEnable":
                    outStr = LanguageModel.GetCurLanguageValue(LanguageKey.SingleFramePointCloud);
                    break;

                case "ButtonSlamEnable":
                    outStr = LanguageModel.GetCurLanguageValue(LanguageKey.SlamPointCloud);
                    break;

                case "ButtonTextPointsSize":
                    outStr = LanguageModel.GetCurLanguageValue(LanguageKey.SetPointSize);
                    break;
            }

            // Names outside the switch leave outStr empty, and the method stops here without
            // sending any event.
            if (string.IsNullOrEmpty(outStr))
            {
                return;
            }

            // Each button needs a child named Tooltip; its position is the point where the tooltip
            // is placed.
            var content = trans.Find("Tooltip");
            if (content == null)
            {
                return;
            }


            // The anchor is converted to screen space with the UI camera, and the tooltip view
            // elsewhere receives the screen point, the text and true for show.
            var pos = RectTransformUtility.WorldToScreenPoint(_uiCamera, content.position);
            EventDispatcher.TriggerEvent<Vector2, string, bool>(EventConst.OnShowTooltipChange, pos, outStr, true);
        }

        /// <summary>
        /// 隐藏tooltip
        /// </summary>
        /// <param name="data"></param>
        private void HideTooltipEvent(PointerEventData data)
        {
            // Hiding sends a zero position, empty text and false, whichever button the pointer
            // left.
            EventDispatcher.TriggerEvent<Vector2, string, bool>(EventConst.OnShowTooltipChange, Vector2.zero, string.Empty,
                false);
        }

        #endregion


        /// <summary>
        /// 设置展示开关
        /// </summary>
        private void SetSdkShowConfig()
        {
            // Always sends all six display switches together from the cached config, so each call
            // overwrites the SDK's whole show state, not just the flag that changed.
            Debug.Log("call SetShowConfig start");
            Debug.Log(
                $"enablePos:{_config.enablePos}  enableFramePointCloud:{_config.enableFramePointCloud}  enableSlamPointCloud:{_config.enableSlamPointCloud}" +
                $"  enableTriangle:{_config.enableTriangle}  enableSensorRgbCamera:{_config.enableSensorRgbCamera}  " +
                $"enableSensorDepthCamera:{_config.enableSensorDepthCamera}");
            SensorSdkApi.SetShowConfig(_config.enablePos, _config.enableFramePointCloud,
                _config.enableSlamPointCloud,
                _config.enableTriangle, _config.enableSensorRgbCamera, _config.enableSensorDepthCamera);
            Debug.Log("call SetShowConfig res: finished");
        }

        /// <summary>
        /// 切换语言
        /// </summary>
        private void SystemLanguageChange()
        {
            // Shows the overlaid Cn button only while the current language is Ch; otherwise the En
            // button underneath is the visible one.
            _buttonLanguageSwitchCn.gameObject.SetActive(LanguageModel.CurLanguage == Language.Ch);
        }
        
    }
}
