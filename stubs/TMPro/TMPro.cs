// Stand-in for TextMeshPro (namespace TMPro), written for this project from its callers and the
// documented behaviour; not the maker's code. Nothing is drawn; text is measured by a fixed rule.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro {
    /// <summary>A text label.</summary>
    public class TMP_Text : Graphic {
        /// <summary>Average advance of a Latin glyph, as a share of the font size.</summary>
        private const float NarrowAdvance = 0.5f;

        public string text { get; set; } = string.Empty;

        public float fontSize { get; set; } = 36f;

        /// <summary>
        /// Width the text needs on one line: the widest line, each character taking half the font
        /// size, or the whole font size for a full-width (CJK) character.
        /// </summary>
        public float preferredWidth {
            get {
                var widest = 0f;
                foreach (var line in (text ?? string.Empty).Split('\n')) {
                    var width = 0f;
                    foreach (var c in line) {
                        width += c >= '\u2E80' ? 1f : NarrowAdvance;
                    }
                    widest = Math.Max(widest, width);
                }
                return widest * fontSize;
            }
        }
    }

    /// <summary>A drop-down list of text options.</summary>
    public class TMP_Dropdown : Selectable {
        /// <summary>One option.</summary>
        public class OptionData {
            public OptionData(string text) {
                this.text = text;
            }

            public string text { get; set; }
        }

        /// <summary>The event raised with the new index.</summary>
        public class DropdownEvent : UnityEvent<int> {
        }

        private int _value;

        public List<OptionData> options { get; set; } = new List<OptionData>();

        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        /// <summary>
        /// Index of the chosen option, kept within the options; a change invokes
        /// <see cref="onValueChanged"/>.
        /// </summary>
        public int value {
            get => _value;
            set {
                var clamped = Math.Max(0, Math.Min(value, options.Count - 1));
                if (clamped == _value) {
                    return;
                }
                _value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }
}
