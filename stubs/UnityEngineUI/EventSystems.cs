// Stand-in for Unity's UnityEngine.EventSystems (UI package), written for this project from its
// callers and the documented behaviour; not the maker's code. There are no input devices and no UI
// raycasts here: the host states whether the pointer is over the UI and calls the handlers itself.

namespace UnityEngine.EventSystems {
    /// <summary>The UI event system. <see cref="current"/> always answers.</summary>
    public class EventSystem : MonoBehaviour {
        private static EventSystem _current;

        /// <summary>The event system in use; a standing one, kept by no scene, unless one is set.</summary>
        public static EventSystem current {
            get => _current ??= new EventSystem();
            set => _current = value;
        }

        /// <summary>
        /// Host API, not Unity's: whether the pointer is over a UI object. The host sets it from
        /// its pointer state; <see cref="IsPointerOverGameObject"/> answers it.
        /// </summary>
        public static bool pointerOverGameObject { get; set; }

        /// <summary>Whether the pointer is over a UI object, as the host has set it.</summary>
        public bool IsPointerOverGameObject() {
            return pointerOverGameObject;
        }
    }

    /// <summary>A pointer (mouse or touch) event handed to the handlers.</summary>
    public class PointerEventData {
        /// <summary>The mouse button of the event.</summary>
        public enum InputButton {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) {
        }

        /// <summary>The object the pointer entered.</summary>
        public GameObject pointerEnter { get; set; }

        /// <summary>Clicks in a row: 2 for a double click.</summary>
        public int clickCount { get; set; }

        /// <summary>Screen position of the pointer.</summary>
        public Vector2 position { get; set; }

        public InputButton button { get; set; }
    }

    public interface IPointerEnterHandler {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler {
        void OnPointerClick(PointerEventData eventData);
    }
}
