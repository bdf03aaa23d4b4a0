/*
 * Shows data-loading progress, read from the repository's LoadRecordData, as a percentage label
 * and a slider. The OnLoadSwitchChange event shows or hides the panel according to that data's
 * LoadingSwitch flag. Enabling refreshes the progress at once, and while the panel is alive Update
 * refreshes it at most once every 500 ms, measured with Environment.TickCount. The data object is
 * fetched once at initialization, so the panel keeps reading that one instance.
 */
using Assets.Libs.Core;
using Assets.Libs.Core.Base.Presenters;
using Assets.Libs.Util.Event;
using Assets.Scrips.Modules.RsModules.Event;
using Assets.Scripts.Modules.RsLanguage;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor.Data;
using TMPro;
using UnityEngine.UI;

namespace Assets.Scrips.Modules.RsModules.LevelModules.Dispatch.UIPresenters.Common
{
    public class LoadingDataPanel : BaseUiFramePresenter
    {
        private TMP_Text _title;
        private Slider _progress;

        private LoadRecordData _data;
        
        //进度间隔计数
        private int _progressTickCount;

        protected override void InitComponent()
        {
            _title = parent.Find("BottomCenter/Text (TMP)").GetComponent<TMP_Text>();
            _progress = parent.Find("BottomCenter/Progress").GetComponent<Slider>();
        }

        protected override void OnInitialized()
        {
            _data = Singleton<SuperSensorRepository>.Instance.LoadRecordData;
            // Start of the first 500 ms interval.
            _progressTickCount = System.Environment.TickCount;
        }

        public override void Enable()
        {
            base.Enable();
            // Refreshes immediately so stale progress from an earlier load is not shown until the
            // first throttled update.
            UpdateProgress();
        }

        public override void Update()
        {
            if (!isAlive)
            {
                return;
            }

            var tickCount = System.Environment.TickCount;
            // Int subtraction still gives elapsed milliseconds when TickCount wraps past
            // int.MaxValue, under C#'s default unchecked arithmetic.
            if (tickCount - _progressTickCount < 500)
            {
                return;
            }

            // The interval restarts only when a refresh happens.
            _progressTickCount = tickCount;
            UpdateProgress();
        }

        protected override void AddEvent()
        {
            EventDispatcher.AddEventListener(EventConst.OnLoadSwitchChange, OnLoadSwitchChange);
        }

        protected override void RemoveEvent()
        {
            EventDispatcher.RemoveEventListener(EventConst.OnLoadSwitchChange, OnLoadSwitchChange);
        }

        protected override void PreDispose()
        {
        }

        protected override void AddListener()
        {
        }

        protected override void RemoveListener()
        {
        }


        private void UpdateProgress()
        {
            // Progress is treated as a percentage from 0 to 100.
            uint progress = _data.GetProgress();
            _title.text = $"{LanguageModel.GetCurLanguageValue(LanguageKey.LoadingData)} {progress}%";
            // Example: progress 45 sets the slider value to 0.45.
            _progress.value = progress * 1f / 100;
        }

        private void OnLoadSwitchChange()
        {
            // Reads the flag at the moment the event fires rather than taking it from the event.
            if (_data.LoadingSwitch)
            {
                Enable();
            }
            else
            {
                Disable();
            }
        }
    }
}
