/*
 * Fires one registered callback after five quick left-button presses anywhere, or only inside the
 * area rectangle on Android. Update does all the work by polling Input each frame and counting
 * presses that each come within 0.6 seconds of the one before.
 */
using Assets.Libs.Common;
using Assets.Libs.Core;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scrips.Modules.RsComponents
{
    public class ButtonMultipleClick : MonoBehaviour
    {
        Action _callback;
        private int _clickCount;
        private float _lastClickTime = 0;
        public RectTransform area;


        private void Update()
        {
            if (this._callback == null)
                return;
            if (Input.GetMouseButtonDown(0))
            {
                // On Android, presses outside area are dropped before the timer updates, so they
                // neither count nor break a streak; the check is skipped if area or the UI camera
                // is null.
                if (CurrentPlatform.AndroidPlayer)
                {
                    Camera currentUICamera = Singleton<SuperSensorRepository>.Instance.SceneCamera.uiCamera;
                    if ((area != null && currentUICamera != null) &&
                        !RectTransformUtility.RectangleContainsScreenPoint(area, Input.mousePosition, currentUICamera))
                        return;
                }

                float now = Time.realtimeSinceStartup;
                float sinceLastClick = now - _lastClickTime;
                _lastClickTime = now;
                // Presses at 0, 0.3, 0.6, 0.9 and 1.2 s count 1 to 5 and fire the callback; any
                // gap over 0.6 s restarts the count at 1.
                if (sinceLastClick > 0.6f)
                {
                    this._clickCount = 1;
                }
                else
                {
                    this._clickCount++;
                    if (this._clickCount >= 5)
                    {
                        this._clickCount = 0;
                        this._callback();
                    }
                }
            }
        }

        public void AddListener(Action callbackIn)
        {
            _callback = callbackIn;
        }

        /// <summary>
        /// 移除回调
        /// </summary>
        public void RemoveListener()
        {
            _callback = null;
        }
    }
}
