/*
 * Shows a small 3D axis gizmo, switches the camera view when one of its faces is clicked, and
 * keeps 2D X/Y/Z labels over the gizmo's axis tips. Each Update while alive moves the labels at
 * most once every 50 ms. On a left-mouse press it raycasts from the UI camera, and the name ending
 * of the hit object picks a CameraView, which is written into the shared ConfigGlobal camera
 * config. Update2DUi then hides the rotate buttons in FrontView and raises MainCameraViewChange.
 * The rotate buttons raise a ±90 rotate event, and reset returns to FrontView. The axis root is
 * handed to the main camera's CameraProperty at setup, and it is hidden whenever the window camera
 * full-screen type is not 0.
 */
using System;
using Assets.Libs.Core;
using Assets.Libs.Core.Base.Presenters;
using Assets.Libs.Util.Event;
using Assets.Scrips.Modules.RsCommon;
using Assets.Scrips.Modules.RsComponents;
using Assets.Scrips.Modules.RsConfig;
using Assets.Scrips.Modules.RsModules.Event;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CameraView = Assets.Scrips.Modules.RsConfig.CameraData.CameraView;

namespace Assets.Scrips.Modules.RsModules.LevelModules.Dispatch.UIPresenters.Setting
{
    public class ThreeDInteractionPanel : BaseUiFramePresenter
    {
        private bool _isUpdateValue;

        private Transform _axis;
        private Transform _axisX3D;
        private Transform _axisY3D;
        private Transform _axisZ3D;
        private RectTransform _axisX;
        private RectTransform _axisY;
        private RectTransform _axisZ;
        /// <summary>
        /// Environment.TickCount in milliseconds at the last label move, used by
        /// UpdateXyzTextRotation to limit how often it runs.
        /// </summary>
        private int _tickCountUpdateAxis;

        private Button _btnReset;
        private Button _btnLeft;
        private Button _btnRight;
        
        private Camera _uiCamera;

        protected override void InitComponent()
        {
            _btnReset = parent.Find("TopRight/BtnReset").GetComponent<Button>();
            _btnLeft = parent.Find("TopRight/BtnRotateLeft").GetComponent<Button>();
            _btnRight = parent.Find("TopRight/BtnRotateRight").GetComponent<Button>();
            _axis = parent.Find("TopRight/AxisRoot/AxisParent");
            // If there is no main camera, or it has no CameraProperty, SetAxis is skipped and the
            // rest of the panel still sets up.
            var mainCamera = Camera.main;
            if (mainCamera != null)
            {
                var cameraObj = mainCamera.GetComponent<CameraProperty>();
                if (cameraObj != null)
                {
                    cameraObj.SetAxis(_axis);
                }
            }
            
            _axisX3D = _axis.Find("ModelX");
            _axisY3D = _axis.Find("ModelY");
            _axisZ3D = _axis.Find("ModelZ");
            
            // Found by absolute scene path. The same camera is used for face raycasts and for
            // projecting the axis tips.
            _uiCamera = GameObject.Find("UIBase/UICamera").GetComponent<Camera>();
            _axisX = parent.Find("TopRight/AxisX").GetComponent<RectTransform>();
            _axisY = parent.Find("TopRight/AxisY").GetComponent<RectTransform>();
            _axisZ = parent.Find("TopRight/AxisZ").GetComponent<RectTransform>();
        }

        protected override void AddListener()
        {
            _btnReset.onClick.AddListener(OnBtnResetClick);
            _btnLeft.onClick.AddListener(OnBtnLeftRotate);
            _btnRight.onClick.AddListener(OnBtnRightRotate);
        }

        protected override void RemoveListener()
        {
            _btnReset.onClick.RemoveListener(OnBtnResetClick);
            _btnLeft.onClick.RemoveListener(OnBtnLeftRotate);
            _btnRight.onClick.RemoveListener(OnBtnRightRotate);
        }

        public override void Update()
        {
            if (!isAlive)
            {
                return;
            }
            UpdateXyzTextRotation();
            if (Input.GetMouseButtonDown(0))
            {
                // The ray is cast on every left click, wherever it lands, and the nearest collider
                // hit supplies the face name.
                if (Physics.Raycast(_uiCamera.ScreenPointToRay(Input.mousePosition), out var hit))
                {
                    var view = hit.transform.name;
                    if (string.IsNullOrEmpty(view))
                    {
                        return;
                    }
                    UpdateView(view);
                }
            }
        }

        protected override void AddEvent()
        {
            EventDispatcher.AddEventListener(EventConst.UpdateWindowRgbCameraEnableChange, UpdateWindowRgbCameraShow);
            EventDispatcher.AddEventListener(EventConst.UpdateWindowRgbCameraClickChange, UpdateWindowRgbCameraShow);
        }

        protected override void RemoveEvent()
        {
            EventDispatcher.RemoveEventListener(EventConst.UpdateWindowRgbCameraEnableChange, UpdateWindowRgbCameraShow);
            EventDispatcher.RemoveEventListener(EventConst.UpdateWindowRgbCameraClickChange, UpdateWindowRgbCameraShow);
        }

        protected override void OnInitialized()
        {
            _tickCountUpdateAxis = Environment.TickCount;
        }

        public override void Enable()
        {
            base.Enable();
            // Re-enabling syncs the button visibility with the stored view and broadcasts that
            // view again.
            Update2DUi();
        }

        protected override void PreDispose()
        {
        }

        private void Update2DUi()
        {
            var config = Singleton<ConfigGlobal>.Instance.CameraConfig;
            _btnLeft.gameObject.SetActive(config.currentCameraView != CameraView.FrontView);
            _btnRight.gameObject.SetActive(config.currentCameraView != CameraView.FrontView);
            EventDispatcher.TriggerEvent(EventConst.MainCameraViewChange);
        }

        /// <summary>
        /// Name endings are checked in the order back, bottom, front, left, right, top, and the
        /// first match wins. For example, a name ending in "left" sets Left. A name matching none
        /// leaves the view unchanged and raises no event. The "front" face maps to Forward, while
        /// reset uses FrontView, and only FrontView hides the rotate buttons.
        /// </summary>
        private void UpdateView(string faceName)
        {
            var config = Singleton<ConfigGlobal>.Instance.CameraConfig;
            //后视图、左视图等
            if (faceName.EndsWith("back"))
            {
                config.currentCameraView = CameraView.Back;
                Update2DUi();
                return;
            }
            if (faceName.EndsWith("bottom"))
            {
                config.currentCameraView = CameraView.Bottom;
                Update2DUi();
                return;
            }
            if (faceName.EndsWith("front"))
            {
                config.currentCameraView = CameraView.Forward;
                Update2DUi();
                return;
            }
            if (faceName.EndsWith("left"))
            {
                config.currentCameraView = CameraView.Left;
                Update2DUi();
                return;
            }
            if (faceName.EndsWith("right"))
            {
                config.currentCameraView = CameraView.Right;
                Update2DUi();
                return;
            }
            if (faceName.EndsWith("top"))
            {
                config.currentCameraView = CameraView.Top;
                Update2DUi();
                return;
            }
        }

        private void UpdateXyzTextRotation()
        {
            var currentTick = Environment.TickCount;
            // For example, if the last update was at tick 1000, a call at 1030 returns early and a
            // call at 1060 moves the labels and stores 1060.
            if (currentTick - _tickCountUpdateAxis < 50)
            {
                return;
            }
            _tickCountUpdateAxis = currentTick;
            var parentRect = _axisX.parent as RectTransform;
            var axisXPos = _axisX3D.position;
            var axisYPos = _axisY3D.position;
            var axisZPos = _axisZ3D.position;
            // A label whose tip is off screen, or whose point cannot be converted into the parent
            // rectangle, falls back to anchored position zero.
            var posX = Vector2.zero;
            var posY = Vector2.zero;
            var posZ = Vector2.zero;
            Vector2 pointX;
            Vector2 pointY;
            Vector2 pointZ;
            if (IsWorldPosValid(axisXPos, out pointX) &&
                RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect, pointX, _uiCamera, out var anchorX))
            {
                posX = anchorX;
            }
            if (IsWorldPosValid(axisYPos, out pointY) &&
                RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect, pointY, _uiCamera, out var anchorY))
            {
                posY = anchorY;
            }
            if (IsWorldPosValid(axisZPos, out pointZ) &&
                RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect, pointZ, _uiCamera, out var anchorZ))
            {
                posZ = anchorZ;
            }
            
            // The Vector2 is widened on assignment, so z is set to 0.
            _axisX.anchoredPosition3D = posX;
            _axisY.anchoredPosition3D = posY;
            _axisZ.anchoredPosition3D = posZ;
        }

        /// <summary>
        /// A point counts as valid only if it lies within [0, width] × [0, height] of
        /// ScreenSizeManager's size, edges included. Depth is dropped when the result goes into the
        /// Vector2, so it is never checked.
        /// </summary>
        private bool IsWorldPosValid(Vector3 worldPos, out Vector2 screenPoint)
        {
            screenPoint = _uiCamera.WorldToScreenPoint(worldPos);
            var screenHeight = Singleton<ScreenSizeManager>.Instance.screenHeight;
            var screenWidth = Singleton<ScreenSizeManager>.Instance.screenWidth;
            if (screenPoint.x < 0 || screenPoint.x > screenWidth ||
                screenPoint.y < 0 || screenPoint.y > screenHeight)
            {
                return false;
            }
            
            return true;
        }

        private void OnBtnResetClick()
        {
            // Resetting sets the view to FrontView, which also hides the rotate buttons through
            // Update2DUi.
            Singleton<ConfigGlobal>.Instance.CameraConfig.currentCameraView = CameraView.FrontView;
            Update2DUi();
        }

        private void OnBtnLeftRotate()
        {
            // Left sends -90 and right sends +90. Which way each sign turns the camera is decided
            // by the event's listener.
            EventDispatcher.TriggerEvent<float>(EventConst.UpdateCameraOrthographicRotate, -90);
        }
        
        private void OnBtnRightRotate()
        {
            EventDispatcher.TriggerEvent<float>(EventConst.UpdateCameraOrthographicRotate, 90);
        }

        private void UpdateWindowRgbCameraShow()
        {
            var windowCameraFullScreenType = Singleton<ConfigGlobal>.Instance.windowCameraFullScreenType;
            // Both window-camera events share this handler. The gizmo is shown only when the
            // full-screen type is 0.
            _axis.gameObject.SetActive(windowCameraFullScreenType == 0);
        }
    }
}
