/*
 * A Button that tells single clicks from double clicks by the click count on each pointer event: a
 * count of 1 invokes onClick, 2 invokes OnDoubleClick, and higher counts invoke neither.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scrips.Modules.RsComponents
{
    public class ButtonExtension : Button
    {
        protected ButtonExtension()
        {
            OnDoubleClick = new Button.ButtonClickedEvent();
        }

        public Button.ButtonClickedEvent OnDoubleClick { set; get; }

        public override void OnPointerClick(PointerEventData eventData)
        {
            // base.OnPointerClick is not called, so onClick fires only through this method.
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }

            if (eventData.clickCount == 2)
            {
                this.OnDoubleClick?.Invoke();
            }
            else if (eventData.clickCount == 1)
            {
                this.onClick.Invoke();
            }
        }
    }
}
