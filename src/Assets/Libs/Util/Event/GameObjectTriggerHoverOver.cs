using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Libs.Util.Event {
    /// <summary>
    /// Calls its two actions when the pointer enters or leaves the object it sits on.
    /// </summary>
    public class GameObjectTriggerHoverOver : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
        public Action<PointerEventData> onEnter;
        public Action<PointerEventData> onExit;

        public void OnPointerEnter(PointerEventData eventData) {
            onEnter?.Invoke(eventData);
        }

        public void OnPointerExit(PointerEventData eventData) {
            onExit?.Invoke(eventData);
        }
    }

    public static class GameObjectTriggerExtension {
        /// <summary>
        /// Pointer enter and exit on this object call enter and exit with the event data; a second
        /// call replaces the actions of the first.
        /// </summary>
        public static void AddGameObjectTriggerHoverOver(this GameObject gameObject, Action<PointerEventData> enter,
            Action<PointerEventData> exit) {
            GameObjectTriggerHoverOver trigger = gameObject.GetComponent<GameObjectTriggerHoverOver>();
            if (trigger == null) {
                trigger = gameObject.AddComponent<GameObjectTriggerHoverOver>();
            }
            trigger.onEnter = enter;
            trigger.onExit = exit;
        }

        /// <summary>
        /// Stops this object's hover actions; does nothing where none were added.
        /// </summary>
        public static void RemoveGameObjectTriggerHoverOver(this GameObject gameObject) {
            GameObjectTriggerHoverOver trigger = gameObject.GetComponent<GameObjectTriggerHoverOver>();
            if (trigger == null) {
                return;
            }
            trigger.onEnter = null;
            trigger.onExit = null;
            UnityEngine.Object.Destroy(trigger);
        }
    }
}
