/*
 * A yes/no confirmation dialog that opens when the OnShowAlertChange event fires with a message
 * and two callbacks. Show writes the message, stores both callbacks and enables the panel. Yes and
 * No each hide the panel and then run the stored submit or cancel callback, while the close button
 * only hides it. The stored callbacks stay in place until the next Show replaces them.
 */
using System;
using Assets.Libs.Common;
using Assets.Libs.Core.Base.Presenters;
using Assets.Libs.Util.Event;
using Assets.Scrips.Modules.RsModules.Event;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scrips.Modules.RsModules.LevelModules.Dispatch.UIPresenters.Common
{
    public class AlertPanel : BaseUiPresenter
    {
        /// <summary>
        /// Callbacks from the latest Show; either may be null, and then the matching button only
        /// hides the panel.
        /// </summary>
        private Action _onSubmit;
        private Action _onCancel;

        private TMP_Text _info;
        private Button _btnYes;
        private Button _btnNo;
        private Button _close;


        protected override void InitComponent()
        {
            // Paths are relative to the panel root; if one is missing, Find returns null and
            // GetComponent throws.
            _info = parent.Find("Center/Parent/Info").GetComponent<TMP_Text>();
            _btnYes = parent.Find("Center/Parent/BtnYes").GetComponent<Button>();
            _btnNo = parent.Find("Center/Parent/BtnNo").GetComponent<Button>();
            _close = parent.Find("Center/Parent/BtnClose").GetComponent<Button>();
        }

        protected override void OnInitialized()
        {
            _info.text = "";
        }

        protected override void AddEvent()
        {
            EventDispatcher.AddEventListener<string, Action, Action>(EventConst.OnShowAlertChange, Show);
        }

        protected override void RemoveEvent()
        {
            EventDispatcher.RemoveEventListener<string, Action, Action>(EventConst.OnShowAlertChange, Show);
        }

        protected override void PreDispose()
        {
        }

        protected override void AddListener()
        {
            _btnYes.onClick.AddListener(BtnYesClick);
            _btnNo.onClick.AddListener(BtnNoClick);
            _close.onClick.AddListener(OnBtnClose);
        }

        protected override void RemoveListener()
        {
            _btnYes.onClick.RemoveListener(BtnYesClick);
            _btnNo.onClick.RemoveListener(BtnNoClick);
            _close.onClick.RemoveListener(OnBtnClose);
        }

        /// <summary>
        /// Invoked through the event registered in AddEvent, or directly; a second call while open
        /// replaces the text and both callbacks.
        /// </summary>
        public void Show(string currentContent, Action onSubmit, Action onCancel)
        {
            _info.text = currentContent;
            _onSubmit = onSubmit;
            _onCancel = onCancel;
            Enable();
        }
        
        #region 毁灭步骤

        private void BtnNoClick()
        {
            // Hiding comes before the callback, so a callback that opens a new alert leaves that
            // alert showing.
            Disable();
            _onCancel?.Invoke();
        }
        private void BtnYesClick()
        {
            Disable();
            _onSubmit?.Invoke();
        }

        private void OnBtnClose()
        {
            // Dismisses without running either callback.
            Disable();
        }

        #endregion
        
    }
}
