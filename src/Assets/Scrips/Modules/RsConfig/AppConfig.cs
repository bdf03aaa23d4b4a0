/*
 * Serializable settings holder; Init resets runMode to 0, slamFrameCount to 1, test data off and
 * app logging on.
 */
using UnityEngine;

namespace Assets.Scrips.Modules.RsConfig
{
    [System.Serializable]
    public class AppConfig{
        public int runMode;
        public uint slamFrameCount;
        public bool testDataEnable;
        public bool printAppLog;

        public void Init() {
            this.runMode = 0;
            this.slamFrameCount = 1;
            this.testDataEnable = false;
            printAppLog = true;
        }
    }
}
