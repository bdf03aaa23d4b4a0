// Stand-in for Modern UI Pack's slider (namespace Michsky.MUIP), written for this project from its
// callers and the documented behaviour; not the maker's code.
using UnityEngine;
using UnityEngine.UI;

namespace Michsky.MUIP {
    /// <summary>Drives a slider; <see cref="mainSlider"/> is the slider it drives.</summary>
    public class SliderManager : MonoBehaviour {
        public Slider mainSlider;

        /// <summary>With no slider set, the slider on its own object is used, added if missing.</summary>
        private void Awake() {
            if (mainSlider == null) {
                mainSlider = GetComponent<Slider>();
            }
            if (mainSlider == null) {
                mainSlider = gameObject.AddComponent<Slider>();
            }
        }
    }
}
