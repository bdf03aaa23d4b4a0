/*
 * A Button that, while it is pressed, reports to a single registered callback each frame how far
 * the mouse has moved since the press. OnPointerDown records the press position and sets the
 * pressed flag, OnPointerUp clears the flag, and Update does the reporting.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scrips.Modules.RsComponents
{
    public class ButtonDrag : Button
    {
        private ActionDrag _callback;
        private bool _isPointDown;
        private Vector2 _pointDownPosition;
        void Start()
        {
            this._isPointDown = false;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            this._isPointDown = true;
            // Uses Input.mousePosition, not eventData.position, so the offset in Update is
            // measured in the same coordinates.
            this._pointDownPosition = Input.mousePosition;
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            this._isPointDown = false;
        }

        void Update()
        {
            if (this._callback == null)
            {
                return;
            }

            if (!this._isPointDown)
            {
                return;
            }

            // This is the total offset from the press point, not a per-frame delta: after moving
            // 30 px right and holding still, it reports (30, 0) every frame.
            var offsetDrag = ((Vector2) Input.mousePosition) - this._pointDownPosition;
            this._callback.Invoke(offsetDrag);
        }

        /// <summary>
        /// 添加回调
        /// </summary>
        /// <param name="callbackIn"></param>
        public void AddListener(ActionDrag callbackIn)
        {
            // Replaces any earlier callback; only one is kept.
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
