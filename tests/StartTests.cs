/*
 * Drives the program's start-up end to end and checks the config loader on its own. The first test
 * starts Main through ProgramHost, then checks the SDK flag, which level panels are shown and that
 * a log file was written, and it always resets the engine afterwards. The second test writes its
 * own StreamingAssets files and runs ConfigGlobal.Init as a coroutine over a few frames. It then
 * deletes those files and runs Init again to see the defaults.
 */
using System.IO;
using Assets.Libs.Common;
using Assets.Libs.Core;
using Assets.Scrips.Modules.RsConfig;
using Assets.Scrips.Modules.RsMain.Levels;
using Tests.Support;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests {
    /// <summary>
    /// The start: Main through to the level's panels, and the config it reads.
    /// </summary>
    public class StartTests {
        [Fact]
        public void StartReachesTheLevelsPanels() {
            ProgramHost.Start();
            try {
                Assert.True(Singleton<ConfigGlobal>.Instance.sdkInit);
                Transform view = GameObject.Find("UIBase/PointCloudView").transform;
                Assert.True(view.Find("MainLayer/SuperSensorMainPanel").gameObject.activeSelf);
                Assert.False(view.Find("WindowLayer/SaveDataPanel").gameObject.activeSelf);
                // The log folder sits beside src/Assets, under the root that ProgramHost finds
                // from its own source path.
                Assert.NotEmpty(Directory.GetFiles(Path.Combine(ProgramHost.Root, "src", "AppLog")));
            } finally {
                ProgramHost.Stop();
            }
        }

        [Fact]
        public void ConfigInitReadsTheStreamingAssetsAndKeepsDefaultsWithoutThem() {
            ProgramHost.ResetEngine();
            string assets = Path.Combine(ProgramHost.TempFolder, "Assets");
            Directory.CreateDirectory(Path.Combine(assets, "StreamingAssets"));
            File.WriteAllText(Path.Combine(assets, "StreamingAssets", "AppConfig.json"),
                "{\"runMode\":1,\"slamFrameCount\":5,\"testDataEnable\":true,\"printAppLog\":false}");
            string[] lines = new string[256];
            for (int i = 0; i < 256; i++) {
                // Entry i gets blue i / 255, so entry 255 reads "0.5 0.25 1", which the check
                // below expects as an opaque colour; invariant culture keeps the decimal point a
                // dot.
                lines[i] = "0.5 0.25 " + (i / 255f).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            File.WriteAllLines(Path.Combine(assets, "StreamingAssets", "IntensityColorMap.txt"), lines);
            // Set after ResetEngine, which points dataPath at src/Assets, so that Init reads the
            // files written here instead.
            Application.dataPath = assets;
            ConfigGlobal config = Singleton<ConfigGlobal>.Instance;

            CoroutineManager.StartMonoCoroutine(config.Init());
            ProgramHost.Frames(3);
            Assert.Equal(1, config.appConfig.runMode);
            Assert.Equal(5u, config.appConfig.slamFrameCount);
            Assert.False(config.appConfig.printAppLog);
            Assert.Equal(new Color(0.5f, 0.25f, 1f, 1f), ColorTable.intensityColors[255]);

            Directory.Delete(Path.Combine(assets, "StreamingAssets"), true);
            CoroutineManager.StartMonoCoroutine(config.Init());
            // The frames run on a worker task so that an Init that hangs without its files fails
            // after 5 seconds instead of blocking the run.
            Assert.True(System.Threading.Tasks.Task.Run(() => ProgramHost.Frames(3)).Wait(5000));
            Assert.Equal(0, config.appConfig.runMode);
            Assert.Equal(1u, config.appConfig.slamFrameCount);
            Assert.True(config.appConfig.printAppLog);
            ProgramHost.Stop();
        }
    }
}
