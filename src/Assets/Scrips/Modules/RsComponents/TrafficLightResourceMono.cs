/*
 * Holds inspector-assigned sprite arrays for red, yellow and green traffic light images.
 */
using UnityEngine;

namespace Assets.Scrips.Modules.RsComponents
{
    public class TrafficLightResourceMono : MonoBehaviour
    {
        [SerializeField]
        public Sprite[] redImages;

        [SerializeField]
        public Sprite[] yellowImages;

        [SerializeField]
        public Sprite[] greenImages;
    }
}
