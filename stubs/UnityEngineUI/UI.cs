// Stand-in for Unity's UnityEngine.UI (UI package), written for this project from its callers and
// the documented behaviour; not the maker's code. Nothing is drawn: the components keep their state
// and raise their events.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    /// <summary>A drawable UI element.</summary>
    public class Graphic : MonoBehaviour {
        /// <summary>Tint of the element; white by default.</summary>
        public Color color { get; set; } = Color.white;
    }

    /// <summary>A sprite image.</summary>
    public class Image : Graphic {
        private float _fillAmount = 1f;

        /// <summary>The filled part, kept within 0..1; full by default.</summary>
        public float fillAmount {
            get => _fillAmount;
            set => _fillAmount = Mathf.Clamp01(value);
        }
    }

    /// <summary>Shows a texture.</summary>
    public class RawImage : Graphic {
        public Texture texture { get; set; }
    }

    /// <summary>Base of the controls the user can operate.</summary>
    public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
        /// <summary>Whether the user can operate the control; true by default.</summary>
        public bool interactable { get; set; } = true;

        /// <summary>Whether the control is active, enabled and interactable.</summary>
        public bool IsInteractable() {
            return interactable && isActiveAndEnabled;
        }

        /// <summary>Whether the control is active and enabled.</summary>
        public bool IsActive() {
            return isActiveAndEnabled;
        }

        /// <summary>Press state only drives visual transitions, which are not drawn here.</summary>
        public virtual void OnPointerDown(PointerEventData eventData) {
        }

        public virtual void OnPointerUp(PointerEventData eventData) {
        }
    }

    /// <summary>A push button.</summary>
    public class Button : Selectable, IPointerClickHandler {
        /// <summary>The event raised by a click.</summary>
        public class ButtonClickedEvent : UnityEvent {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>A left click invokes <see cref="onClick"/> when the button is interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData) {
            if (eventData.button != PointerEventData.InputButton.Left || !IsInteractable()) {
                return;
            }
            onClick.Invoke();
        }
    }

    /// <summary>A slider between <see cref="minValue"/> and <see cref="maxValue"/>.</summary>
    public class Slider : Selectable {
        /// <summary>The event raised with the new value.</summary>
        public class SliderEvent : UnityEvent<float> {
        }

        private float _minValue;
        private float _maxValue = 1f;
        private float _value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue {
            get => _minValue;
            set {
                _minValue = value;
                this.value = _value;
            }
        }

        public float maxValue {
            get => _maxValue;
            set {
                _maxValue = value;
                this.value = _value;
            }
        }

        /// <summary>Kept within the range; a change invokes <see cref="onValueChanged"/>.</summary>
        public float value {
            get => _value;
            set {
                var clamped = Mathf.Clamp(value, _minValue, _maxValue);
                if (clamped == _value) {
                    return;
                }
                _value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }

    /// <summary>A drop-down list of options.</summary>
    public class Dropdown : Selectable {
        /// <summary>One option.</summary>
        public class OptionData {
            public string text { get; set; }
        }

        public List<OptionData> options { get; set; } = new List<OptionData>();
    }
}
