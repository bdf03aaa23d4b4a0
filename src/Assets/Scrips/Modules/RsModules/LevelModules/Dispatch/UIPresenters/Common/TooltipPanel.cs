/*
 * Places a text tooltip at a screen point when OnShowTooltipChange fires. A show request sets the
 * text and starts a coroutine. At the end of the frame it converts the point into local
 * coordinates of the Parent rect through the UI camera, moves the tooltip there, sizes its width
 * to the text, and enables the panel. A hide request disables the panel at once. Every request
 * first stops any placement still pending, so only the latest request takes effect.
 */
using System.Collections;
using Assets.Libs.Common;
using Assets.Libs.Core;
using Assets.Libs.Core.Base.Presenters;
using Assets.Libs.Util.Event;
using Assets.Scrips.Modules.RsModules.Event;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor;
using TMPro;
using UnityEngine;

namespace Assets.Scrips.Modules.RsModules.LevelModules.Dispatch.UIPresenters.Common
{
    public class TooltipPanel : BaseUiPresenter
    {
        private RectTransform _toolParent;
        private RectTransform _tooltip;
        private TMP_Text _text;

        /// <summary>
        /// Read from the repository at initialization; SuperSensorUiManager assigns it in Init
        /// before adding this panel, and a later change is not picked up here.
        /// </summary>
        private Camera _uiCamera;

        private IEnumerator _calculation;

        protected override void InitComponent()
        {
            _toolParent = parent.Find("Parent").GetComponent<RectTransform>();
            _tooltip = parent.Find("Parent/Tooltip").GetComponent<RectTransform>();
            _text = parent.Find("Parent/Tooltip/Text (TMP)").GetComponent<TMP_Text>();
        }

        protected override void OnInitialized()
        {
            _text.text = string.Empty;
            _uiCamera = Singleton<SuperSensorRepository>.Instance.SceneCamera.uiCamera;
        }

        protected override void AddEvent()
        {
            EventDispatcher.AddEventListener<Vector2, string, bool>(EventConst.OnShowTooltipChange, OnShowTooltipChange);
        }

        protected override void RemoveEvent()
        {
            EventDispatcher.RemoveEventListener<Vector2, string, bool>(EventConst.OnShowTooltipChange, OnShowTooltipChange);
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

        private void OnShowTooltipChange(Vector2 mousePosition, string text, bool active)
        {
            // A placement still pending from an earlier show is cancelled, so it cannot show the
            // tooltip after a hide.
            if (_calculation != null)
            {
                CoroutineManager.StopMonoCoroutine(_calculation);
            }

            if (active)
            {
                _text.text = text;
                _calculation = CalculationLocation(mousePosition);
                CoroutineManager.StartMonoCoroutine(_calculation);
            }
            else
            {
                Disable();
            }
        }

        private IEnumerator CalculationLocation(Vector2 mousePosition)
        {
            // Placement waits until the end of the frame in which the text was set.
            yield return new WaitForEndOfFrame();

            //计算鼠标指针转换为矩形中的局部点坐标  换成笛卡尔坐标系 但是与中心的xy相反
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(_toolParent, mousePosition, _uiCamera,
                    out Vector2 point))
            {
                // If the point cannot be mapped onto the parent rect's plane, the tooltip is not
                // enabled and keeps its earlier position.
                yield break;
            }
            _tooltip.anchoredPosition3D = point;

            // Example: text with preferred width 120 gives a tooltip 128 wide, and the height is
            // left unchanged.
            float width = _text.preferredWidth + 8;
            _tooltip.sizeDelta = new Vector2(width, _tooltip.sizeDelta.y);
            Enable();
        }
    }
}
