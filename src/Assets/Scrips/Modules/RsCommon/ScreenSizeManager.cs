/*
 * Tracks the window size and switches between windowed and full-screen modes. Init caps the static
 * 1600x900 target size to the monitor's current resolution and applies it windowed; Update then
 * copies Screen.width and Screen.height each frame, and GetWidthRate and GetCurrentWidth derive
 * scale figures from those copies. The FullScreen flag changes only in ResetResolution and
 * SetInitResolution; SwitchFullScreen toggles Screen.fullScreen without updating it.
 */
using Assets.Libs.Common;
using Assets.Libs.Core;
using UnityEngine;

namespace Assets.Scrips.Modules.RsCommon
{
    public class ScreenSizeManager : Singleton<ScreenSizeManager>
    {
        public bool FullScreen { get; private set; }

        public int screenWidth;

        public int screenHeight;

        /// <summary>
        /// Shared target window size; Init lowers each side to the monitor size, and
        /// ResetResolution reuses it when leaving full screen.
        /// </summary>
        private static int _minWidth = 1600;
        private static int _minHeight = 900;

        public void Init()
        {
            Resolution re = Screen.currentResolution;
            if (_minWidth > re.width)
                _minWidth = re.width;
            if (_minHeight > re.height)
                _minHeight = re.height;

            Screen.SetResolution(_minWidth, _minHeight, false);
            screenWidth = Screen.width;
            screenHeight = Screen.height;
        }

        public void Update()
        {
            // Screen.SetResolution takes effect at the end of the frame, so the size is read each frame.
            screenWidth = Screen.width;
            screenHeight = Screen.height;
        }

        public float GetWidthRate
        {
            get
            {
                // Ratio of the actual width to the width the current height would have at the
                // target aspect; with a 1600x900 target and a 1920x900 screen, fixWidth is 1600
                // and rate is 1.2.
                float fixWidth = screenHeight * 1f * (_minWidth * 1f / _minHeight);
                float rate = screenWidth * 1f / fixWidth;
                return rate;
            }
        }

        public float GetCurrentWidth
        {
            // Width rescaled to a 1080-pixel height, for example 1280x720 gives 1920.
            get { return screenWidth * 1f / screenHeight * 1080; }
        }

        public void ResetResolution()
        {
            if (FullScreen)
            {
                FullScreen = false;
                // A restored size below 1280x720 is applied full screen, otherwise windowed.
                if (_minWidth < 1280 || _minHeight < 720)
                {
                    Screen.SetResolution(_minWidth, _minHeight, true);
                }
                else
                {
                    Screen.SetResolution(_minWidth, _minHeight, false);
                }
            }
            else
            {
                FullScreen = true;
                // The last entry of Screen.resolutions is used as the full-screen size.
                Resolution[] resolutions = Screen.resolutions;
                //先全屏,获取全屏分辨率
                Screen.SetResolution(resolutions[resolutions.Length - 1].width,
                    resolutions[resolutions.Length - 1].height, true);
                Screen.fullScreen = true;
            }
        }

        public void SetInitResolution()
        {
            // Only a PC player with touch support starts full screen; otherwise nothing changes.
            if (CurrentPlatform.PcPlayer && Input.touchSupported)
            {
                Resolution[] resolutions = Screen.resolutions;
                //先全屏,获取全屏分辨率
                Screen.SetResolution(resolutions[resolutions.Length - 1].width,
                    resolutions[resolutions.Length - 1].height, true);
                Screen.fullScreen = true;
                FullScreen = true;
            }
        }

        public void SwitchFullScreen()
        {
            if (!Screen.fullScreen)
            {
                Resolution[] resolutions = Screen.resolutions;
                int w = resolutions[resolutions.Length - 1].width;
                int h = resolutions[resolutions.Length - 1].height;
                // Caps the width at a 16:9 aspect on wider displays: 2560x1080 gives mw 0.42 below
                // 0.5625, so the width becomes 1080 / 0.5625 = 1920, while 1920x1200 keeps 1920.
                float hw = 9 / 16f;
                float mw = h * 1f / w;
                float rw = w;
                if (mw < hw)
                {
                    rw = h / hw;
                }

                Screen.SetResolution((int) rw, h, true);
                Screen.fullScreen = true;
            }
            else
            {
                Screen.fullScreen = false;
            }
        }
    }
}
