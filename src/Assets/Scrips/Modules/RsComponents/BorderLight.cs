/*
 * Makes the Image on a child named Light pulse by stepping its alpha by 0.05 every 0.05 seconds of
 * accumulated frame time, turning back at 0 and at 1. It starts by fading out from whatever alpha
 * the image already has.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scrips.Modules.RsComponents
{
    public class BorderLight : MonoBehaviour
    {
        private Image _light;

        private float _currentTimeRecorder;
        private bool _isAdd = false;
        private Color _color = new Color32(210, 247, 255, 255);

        void Start()
        {
            _light = this.transform.Find("Light").GetComponent<Image>();
        }

        void Update()
        {
            _currentTimeRecorder += Time.deltaTime;
            // The accumulator resets to 0 and drops any overshoot, so each step takes at least
            // 0.05 s, and a full fade of 20 steps takes about 1 s.
            if (_currentTimeRecorder > 0.05f)
            {
                _currentTimeRecorder = 0;
                ChangeColor();
            }
        }

        void ChangeColor()
        {
            var tempColor = _light.color;
            float tempA;
            if (_isAdd)
            {
                tempA = tempColor.a + 0.05f;
                if (tempA > 1.0f)
                {
                    tempA = 1.0f;
                    _isAdd = false;
                }
            }
            else
            {
                tempA = tempColor.a - 0.05f;
                if (tempA < 0.0f)
                {
                    tempA = 0;
                    _isAdd = true;
                }
            }

            tempColor = new Color(tempColor.r, tempColor.g, tempColor.b, tempA);
            _light.color = tempColor;
        }
    }
}
