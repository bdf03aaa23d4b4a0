/*
 * Each frame copies imageFirst's fill amount onto imageSecond, so the second bar mirrors the
 * first; if either image is unassigned, nothing is copied.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scrips.Modules.RsComponents
{
    public class AsyncProgressBarAmount : MonoBehaviour
    {
        public Image imageFirst;
        public Image imageSecond;

        private void Update()
        {
            if (imageFirst == null)
            {
                return;
            }

            if (imageSecond == null)
            {
                return;
            }

            imageSecond.fillAmount = imageFirst.fillAmount;
        }
    }
}
