/*
 * Drives playback of a loaded recording from a bottom control bar: buttons map to Play, Pause,
 * StopReader, StartReader and one-frame SkipFrame calls on LoadRecordData, and the slider seeks by
 * a relative frame count. Update polls the data every 300 ms while the SDK is initialised and the
 * reader switch is on, and UpdateStatus copies frame index, total, timestamp and playing state
 * into the labels, slider and pause button. The reader switch event shows the panel when the
 * reader turns on and hides it, with any tooltip, when it turns off. Hovering a button asks a
 * shared tooltip, through an event, to show a localised label.
 */
using System;
using Assets.Libs.Core;
using Assets.Libs.Core.Base.Presenters;
using Assets.Libs.Util.Event;
using Assets.Scrips.Modules.RsConfig;
using Assets.Scripts.Modules.RsLanguage;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor.Data;
using Assets.Scrips.GarraRen;
using Assets.Scrips.Modules.RsModules.Event;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace Assets.Scrips.Modules.RsModules.LevelModules.Dispatch.UIPresenters.Setting
{
    public class PlayerPanel : BaseUiFramePresenter
    {
        private Button _preFrame;
        private Button _nextFrame;
        private Button _reStart;
        private Button _play;
        private Button _pause;
        private Button _exit;
        private Slider _progress;
        private TMP_Text _frameCount;
        private TMP_Text _timeStamp;
        /// <summary>
        /// Environment.TickCount of the last status refresh, used by Update to space refreshes at
        /// least 300 ms apart.
        /// </summary>
        private int _tickCount;

        private LoadRecordData _data;
        private ConfigGlobal _config;
        /// <summary>
        /// Copies of the values last read in UpdateStatus; OnProgressValueChange turns a slider
        /// value into a frame offset from these rather than querying the data.
        /// </summary>
        private int _totalFrameCount;
        private int _currentFrameIndex;
        /// <summary>
        /// TickCount of the last seek accepted from the slider, used for its 500 ms spacing.
        /// </summary>
        private int _progressTickCount;
        /// <summary>
        /// True only while UpdateStatus is writing the slider, so that assignment is not taken as a
        /// user seek.
        /// </summary>
        private bool _isUpdateValue;
        private Camera _uiCamera;       

        protected override void InitComponent()
        {
            _preFrame = parent.Find("BottomCenter/MainPanel/PreFrame").GetComponent<Button>();
            _nextFrame = parent.Find("BottomCenter/MainPanel/NextFrame").GetComponent<Button>();
            _play = parent.Find("BottomCenter/MainPanel/Play").GetComponent<Button>();
            _reStart = parent.Find("BottomCenter/MainPanel/ReStart").GetComponent<Button>();
            _pause = parent.Find("BottomCenter/MainPanel/Pause").GetComponent<Button>();
            _exit = parent.Find("BottomCenter/MainPanel/Exit").GetComponent<Button>();
            _progress = parent.Find("BottomCenter/MainPanel/Progress").GetComponent<Slider>();
            _frameCount = parent.Find("BottomCenter/MainPanel/FrameCount").GetComponent<TMP_Text>();
            _timeStamp = parent.Find("BottomCenter/MainPanel/TimeStamp").GetComponent<TMP_Text>();
        }

        protected override void OnInitialized()
        {
            _tickCount = Environment.TickCount;

            _data = Singleton<SuperSensorRepository>.Instance.LoadRecordData;
            _uiCamera = Singleton<SuperSensorRepository>.Instance.SceneCamera.uiCamera;
            _config = Singleton<ConfigGlobal>.Instance;

            _totalFrameCount = 0;
            _currentFrameIndex = 0;
            _progressTickCount = Environment.TickCount;
            _isUpdateValue = false;
        }

        protected override void AddListener()
        {
            _preFrame.onClick.AddListener(OnBtnPreFrameClick);
            _nextFrame.onClick.AddListener(OnBtnNextFrameClick);
            _play.onClick.AddListener(OnBtnPlayClick);
            _reStart.onClick.AddListener(OnReStart);
            _pause.onClick.AddListener(OnBtnPauseClick);
            _exit.onClick.AddListener(OnBtnExitClick);
            _progress.onValueChanged.AddListener(OnProgressValueChange);
            AddEventTooltip();
        }

        protected override void RemoveListener()
        {
            _preFrame.onClick.RemoveListener(OnBtnPreFrameClick);
            _nextFrame.onClick.RemoveListener(OnBtnNextFrameClick);
            _play.onClick.RemoveListener(OnBtnPlayClick);
            _reStart.onClick.RemoveListener(OnReStart);
            _pause.onClick.RemoveListener(OnBtnPauseClick);
            _exit.onClick.RemoveListener(OnBtnExitClick);
            _progress.onValueChanged.RemoveListener(OnProgressValueChange);
            RemoveEventTooltip();
        }

        public override void Update()
        {
            if (Singleton<ConfigGlobal>.Instance.sdkInit == false) return;
            if (_data.ReaderSwitch == false) return;

            var curTickCount = Environment.TickCount;
            // Example: with _tickCount at 10000, a call at 10250 returns early and one at 10300
            // refreshes and moves _tickCount to 10300.
            if (curTickCount - _tickCount < 300) return;
            _tickCount = curTickCount;

            UpdateStatus();
        }

        protected override void AddEvent()
        {
            EventDispatcher.AddEventListener(EventConst.OnReaderSwitchChange, OnReaderSwitchChange);
        }

        protected override void RemoveEvent()
        {
            EventDispatcher.RemoveEventListener(EventConst.OnReaderSwitchChange, OnReaderSwitchChange);
        }
        public override void Enable()
        {
            base.Enable();
            InitOnEnable();
            // Refreshes straight away instead of waiting for the next 300 ms tick in Update.
            UpdateStatus();
        }

        protected override void PreDispose()
        {
        }

        //一些临时显示控制的代码
        private void InitOnEnable()
        {
            var runMode = _config.appConfig.runMode;
            _preFrame.interactable = runMode == 1;
            _nextFrame.interactable = runMode == 1;
            _progress.interactable = runMode == 1;

            // These assignments follow the runMode ones, so after every Enable the three controls
            // end up non-interactable whatever runMode is.
            _preFrame.interactable = false;
            _nextFrame.interactable = false;
            _progress.interactable = false;
        }

        /// <summary>
        /// 更新帧信息
        /// </summary>
        private void UpdateStatus()
        {
            // Asks the data to refresh its status first, then reads the new index, total,
            // timestamp and playing flag from it.
            _data.UpdatePlayerStatus();

            _isUpdateValue = true;
            
            _totalFrameCount = (int)_data.TotalFrameCount;
            _currentFrameIndex = _data.CurrentFrameIndex;

            // The index is zero-based, so the first of 50 frames shows as 1/50.
            _frameCount.text = $"{_data.CurrentFrameIndex + 1}/{_data.TotalFrameCount}";
            // The raw timestamp is scaled by 10^-9 and printed with three decimals; 1500000000
            // shows as 1.500.
            _timeStamp.text = $"{_data.CurrentTimestamp * Math.Pow(10, -9):F3}";

            // Avoids dividing by a zero total; index 25 of 100 sets the slider to 0.25, and a
            // total of 0 sets it to 0.
            if (_data.CurrentFrameIndex <= _data.TotalFrameCount && _data.TotalFrameCount > 0)
            {
                _progress.value = _data.CurrentFrameIndex * 1f / _data.TotalFrameCount;
            }
            else
            {
                _progress.value = 0;
            }

            var isPlaying = _data.IsPlaying;
            // The pause button is shown only while playing, and SetActive is called only when its
            // current state differs.
            if (_pause.gameObject.activeInHierarchy != isPlaying)
            {
                _pause.gameObject.SetActive(isPlaying);
            }

            _isUpdateValue = false;
        }

        
        private void OnProgressValueChange(float value)
        {
            // Skips the change event that UpdateStatus itself causes when setting the slider
            // value.
            if (_isUpdateValue)
            {
                return;
            }

            var tickCount = Environment.TickCount;
            // Changes closer than 500 ms to the last accepted seek are dropped; the slider keeps
            // the dragged value until UpdateStatus overwrites it.
            if (tickCount - _progressTickCount < 500)
            {
                return;
            }

            _progressTickCount = tickCount;

            var progress = Mathf.Clamp01(value);
            // SkipFrame takes a relative count: with 200 frames, slider at 0.5 and current index
            // 40, the target is 100 and the count is 60; a lower target gives a negative count.
            var count = ((int) (_totalFrameCount * progress)) - _currentFrameIndex;

            _data.SkipFrame(count);
        }

        private void OnBtnExitClick()
        {
            _data.StopReader();
        }

        private void OnBtnPauseClick()
        {
            _data.Pause();
        }

        private void OnBtnPlayClick()
        {
            _data.Play();
        }

        private void OnBtnNextFrameClick()
        {
            _data.SkipFrame(1);
        }

        private void OnBtnPreFrameClick()
        {
            _data.SkipFrame(-1);
        }

        private void OnReaderSwitchChange()
        {
            if (_data.ReaderSwitch)
            {
                // Enable re-runs InitOnEnable and an immediate UpdateStatus.
                Enable();
            }
            else
            {
                Disable();
                // Sends the same hide message as HideTooltipEvent so a tooltip opened over a
                // button does not stay up after the panel is hidden.
                EventDispatcher.TriggerEvent(EventConst.OnShowTooltipChange, Vector2.zero, string.Empty, false);
            }
        }

        /// <summary>
        /// Tooltips
        /// </summary>
        private void AddEventTooltip()
        {
            // All six buttons get the same show and hide callbacks; ShowTooltipEvent tells them
            // apart by the hovered object's name.
            _play.gameObject.AddGameObjectTriggerHoverOver(ShowTooltipEvent, HideTooltipEvent);
            _pause.gameObject.AddGameObjectTriggerHoverOver(ShowTooltipEvent, HideTooltipEvent);
            _exit.gameObject.AddGameObjectTriggerHoverOver(ShowTooltipEvent, HideTooltipEvent);
            _preFrame.gameObject.AddGameObjectTriggerHoverOver(ShowTooltipEvent, HideTooltipEvent);
            _nextFrame.gameObject.AddGameObjectTriggerHoverOver(ShowTooltipEvent, HideTooltipEvent);
            _reStart.gameObject.AddGameObjectTriggerHoverOver(ShowTooltipEvent, HideTooltipEvent);
        }

        private void RemoveEventTooltip()
        {
            // Each button is null-checked, so removal skips any button that was not assigned.
            if (_play != null)
            {
                _play.gameObject.RemoveGameObjectTriggerHoverOver();
            }

            if (_pause != null)
            {
                _pause.gameObject.RemoveGameObjectTriggerHoverOver();
            }

            if (_exit != null)
            {
                _exit.gameObject.RemoveGameObjectTriggerHoverOver();
            }

            if (_preFrame != null)
            {
                _preFrame.gameObject.RemoveGameObjectTriggerHoverOver();
            }

            if (_nextFrame != null)
            {
                _nextFrame.gameObject.RemoveGameObjectTriggerHoverOver();
            }

            if (_reStart != null)
            {
                _reStart.gameObject.RemoveGameObjectTriggerHoverOver();
            }
        }

        private void ShowTooltipEvent(PointerEventData data)
        {
            var dataPointerEnter = data.pointerEnter;
            if (dataPointerEnter == null)
            {
                return;
            }

            var dataTrans = dataPointerEnter.transform;
            var objName = dataPointerEnter.name;
            var text = string.Empty;

            // Names must match the button objects found in InitComponent; a hovered object with
            // any other name gets no text and so no tooltip.
            switch (objName)
            {
                case "PreFrame":
                    text = LanguageModel.GetCurLanguageValue(LanguageKey.PreviousFrame);
                    break;
                case "NextFrame":
                    text = LanguageModel.GetCurLanguageValue(LanguageKey.NextFrame);
                    break;
                case "Play":
                    text = LanguageModel.GetCurLanguageValue(LanguageKey.Play);
                    break;
                case "Pause":
                    text = LanguageModel.GetCurLanguageValue(LanguageKey.Pause);
                    break;
                case "Exit":
                    text = LanguageModel.GetCurLanguageValue(LanguageKey.ExitPlay);
                    break;
                case "ReStart":
                    text = LanguageModel.GetCurLanguageValue(LanguageKey.ReStart);
                    break;
            }

            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            // The tooltip is anchored at a "Tooltip" child of the hovered button; without that
            // child nothing is shown.
            var tooltip = dataTrans.Find("Tooltip");
            if (tooltip == null)
            {
                return;
            }

            // That child's world position is turned into screen coordinates through the UI camera,
            // then sent with the text and a true show flag.
            var screenPoint = RectTransformUtility.WorldToScreenPoint(_uiCamera, tooltip.position);
            EventDispatcher.TriggerEvent(EventConst.OnShowTooltipChange, screenPoint, text, true);
        }

        private void HideTooltipEvent(PointerEventData data)
        {
            EventDispatcher.TriggerEvent(EventConst.OnShowTooltipChange, Vector2.zero, string.Empty, false);
        }

        private void OnReStart()
        {
            // Calls the same StartReader that LoadDataPanel's Start button uses, without reopening
            // that panel.
            _data.StartReader();
        }
    }
}
