/*
 * Flips the display between fullscreen and windowed each time SwitchFullScreen is called.
 */
using UnityEngine;

namespace Assets.Scrips.Modules.RsComponents
{
    public class CommonFunctionMono : MonoBehaviour
    {
        public void SwitchFullScreen()
        {
            Screen.fullScreen = !Screen.fullScreen;
        }
    }
}
