/*
 * Shows a message for two seconds whenever OnShowHintChange fires. Each ShowHint stops any hint
 * coroutine still running, so a newer message restarts the two-second timer rather than being
 * hidden early by the older one. The coroutine sets the text, enables the panel, waits, then
 * disables it. Because OnInitialized calls ShowHint with an empty string, the panel is enabled
 * with no text for two seconds at start-up.
 */
using Assets.Libs.Common;
using Assets.Libs.Core.Base.Presenters;
using Assets.Libs.Util.Event;
using Assets.Scrips.Modules.RsModules.Event;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor;
using System.Collections;
using TMPro;
using UnityEngine;

namespace Assets.Scrips.Modules.RsModules.LevelModules.Dispatch.UIPresenters.Common
{
    public class HintPanel : BaseUiPresenter
    {
        private TMP_Text _textInfo;

        /// <summary>
        /// Coroutine of the hint on screen, or null once it has finished or been stopped.
        /// </summary>
        private IEnumerator _hintEnum;

        protected override void InitComponent()
        {
            _textInfo = parent.Find("Center/Parent/Bg/Text_Info").GetComponent<TMP_Text>();
        }

        protected override void OnInitialized()
        {
            ShowHint("");
        }

        protected override void AddEvent()
        {
            EventDispatcher.AddEventListener<string>(EventConst.OnShowHintChange, ShowHint);
        }

        protected override void RemoveEvent()
        {
            EventDispatcher.RemoveEventListener<string>(EventConst.OnShowHintChange, ShowHint);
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

        public void ShowHint(string msg)
        {
            if (_hintEnum != null)
            {
                // Stopping the old coroutine keeps its pending Disable from hiding the new
                // message.
                CoroutineManager.StopMonoCoroutine(_hintEnum);
                _hintEnum = null;
            }

            _hintEnum = ShowHintEnum(msg);
            CoroutineManager.StartMonoCoroutine(_hintEnum);
        }

        private IEnumerator ShowHintEnum(string msg)
        {
            _textInfo.text = msg;
            Enable();
            // Display time is fixed at two seconds per message.
            yield return new WaitForSeconds(2f);
            if (this == null)
            {
                yield break;
            }
            Disable();
            // Cleared so the next ShowHint does not try to stop a finished coroutine.
            _hintEnum = null;
        }
    }
}
