/*
 * A busy spinner that the OnShowLoading event shows or hides. While alive, Update gathers frame
 * time and, once more than 0.05 s has built up, turns the image about the z axis by 300 degrees
 * per second of gathered time. A second timer counts up while the panel is shown. After 30 seconds
 * it hides the panel and fires OnShowHintChange with the localized timeout text, the event
 * HintPanel listens for.
 */
using Assets.Libs.Core.Base.Presenters;
using Assets.Libs.Util.Event;
using Assets.Scrips.Modules.RsModules.Event;
using Assets.Scripts.Modules.RsLanguage;
using UnityEngine;

namespace Assets.Scrips.Modules.RsModules.LevelModules.Dispatch.UIPresenters.Common
{
    public class LoadingPanel : BaseUiFramePresenter
    {
        private RectTransform _rawImage;

        private const float AngleRotate = 300f;
        private const float AngleRotateInterval = 0.05f; // 这个是屏幕转动的速度

        //三十秒还不能退出
        private const float LoadMaxSeconds = 30; // 这个是加载时间间隔
        /// <summary>
        /// Frame time gathered since the last rotation step.
        /// </summary>
        private float _currentRotateTime;

        /// <summary>
        /// Seconds since the panel was last shown; reaching LoadMaxSeconds triggers the timeout.
        /// </summary>
        private float _delayTimeRecord;

        private void OnShowLoading(bool active)
        {
            if (active)
            {
                Enable();
                // Each show restarts the 30-second timeout.
                _delayTimeRecord = 0;
            }
            else
            {
                Disable();
            }
        }

        protected override void InitComponent()
        {
            _rawImage = parent.Find("RawImage").GetComponent<RectTransform>();
        }

        protected override void OnInitialized()
        {
            _currentRotateTime = 0;
            _delayTimeRecord = 0;
        }

        public override void Update()
        {
            if (!isAlive)
            {
                return;
            }

            _currentRotateTime += Time.deltaTime; // 这里是计算继续旋转
            if (_currentRotateTime > AngleRotateInterval)
            {
                // Example: 0.06 s gathered turns the image by 300 × 0.06 = 18 degrees.
                _rawImage.Rotate(Vector3.forward, AngleRotate * _currentRotateTime);
                _currentRotateTime = 0;
            }

            _delayTimeRecord += Time.deltaTime; // 这里是检测
            if (_delayTimeRecord >= LoadMaxSeconds)
            {
                // Reset so a later show starts a fresh 30-second timeout.
                _delayTimeRecord = 0;
                EventDispatcher.TriggerEvent(EventConst.OnShowHintChange, LanguageModel.GetCurLanguageValue(LanguageKey.OperationTimedOut));
                Disable();
            }
        }

        protected override void AddEvent()
        {
            EventDispatcher.AddEventListener<bool>(EventConst.OnShowLoading, OnShowLoading);
        }

        protected override void RemoveEvent()
        {
            EventDispatcher.RemoveEventListener<bool>(EventConst.OnShowLoading, OnShowLoading);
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

    }
}
