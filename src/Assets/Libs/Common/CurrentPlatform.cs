/*
 * Answers platform questions from Application.platform, and some answers also check
 * Input.touchSupported; every value is recomputed on each read. The composite flags build on the
 * simple ones: Pc combines Editor and PcPlayer, and IsDataAcquisitionPlatform combines PcPlayer,
 * AndroidPlayer and WindowsPad.
 */
using UnityEngine;
namespace Assets.Libs.Common
{
    public class CurrentPlatform
    {
        public static bool Editor
        {
            get
            {
                // True in the Windows, macOS and Linux editors and never in a built player.
                return Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.LinuxEditor;
            }
        }
        public static bool PcPlayer
        {
            get
            {
                // Covers desktop standalone builds only; the editors count under Editor instead.
                return Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.OSXPlayer;
            }
        }
        public static bool WindowsPc
        {
            get
            {
                // Includes the Windows editor as well as the player, but only without touch
                // support, so this flag and WindowsPad are never both true.
                return (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) && !Input.touchSupported;
            }
        }

        public static bool WindowsPlayer
        {
            get
            {
                return Application.platform == RuntimePlatform.WindowsPlayer;
            }
        }

        public static bool AndroidPlayer
        {
            get
            {
                return Application.platform == RuntimePlatform.Android;
            }
        }

        public static bool Pc
        {
            get
            {
                // True in an editor or a desktop player; Android and WebGL builds fall outside it.
                return Editor || PcPlayer;
            }
        }

        public static bool LinuxPlayer
        {
            get
            {
                return Application.platform == RuntimePlatform.LinuxPlayer;
            }
        }

        public static bool WebPlayer
        {
            get
            {
                // Only WebGL builds count here.
                return Application.platform == RuntimePlatform.WebGLPlayer;
            }
        }

        /// <summary>
        /// Windows pad with touch support
        /// </summary>
        public static bool WindowsPad
        {
            get
            {
                // Checks the player only, so a Windows editor on a touch device is neither
                // WindowsPad nor WindowsPc.
                return Application.platform == RuntimePlatform.WindowsPlayer && Input.touchSupported;
            }
        }

        /// <summary>
        /// enable data acquisition
        /// </summary>
        public static bool IsDataAcquisitionPlatform
        {
            get
            {
                // WindowsPad implies WindowsPlayer and therefore PcPlayer, so the result equals
                // PcPlayer or AndroidPlayer; all editors give false.
                return PcPlayer || AndroidPlayer || WindowsPad;
            }
        }
    }
}
