/*
 * Checks the program's helper classes one at a time, without starting the program: image scaling,
 * screen sizing, colour tables, app-id counting, frame records and their pool, language lookup,
 * log clean-up and file helpers. Four of the tests start from a fresh engine with ResetEngine and
 * end with Stop. The screen and language tests restore the statics they change in finally blocks,
 * so later tests see the defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Assets.Libs.Common;
using Assets.Libs.Config;
using Assets.Libs.Core;
using Assets.Plugins.SensorSdk.Scripts;
using Assets.Scrips.GarraRen;
using Assets.Scrips.Modules.RsCommon;
using Assets.Scrips.Modules.RsConfig;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor.Data.BaseData;
using Assets.Scripts.Modules.RsLanguage;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests {
    /// <summary>
    /// The utilities' rules: image scaling, screen sizes, colour tables, app ids, frame records and
    /// their pool, text lookup, log clean-up and file calls.
    /// </summary>
    public class UtilityTests {
        [Fact]
        public void ScaleImageBlendsNeighboursAndGivesNullAtATenthOrLess() {
            // Alpha rises by 0.2 per column (0, 0.2, 0.4, 0.6), the same in both rows.
            var source = new Texture2D(4, 2, TextureFormat.Alpha8, false);
            for (int x = 0; x < 4; x++) {
                source.SetPixel(x, 0, new Color(1, 1, 1, x * 0.2f));
                source.SetPixel(x, 1, new Color(1, 1, 1, x * 0.2f));
            }

            Texture2D scaled = ImageUtil.ScaleImage(source, 2f);
            Assert.Equal(8, scaled.width);
            Assert.Equal(4, scaled.height);
            // Doubling maps output column 2 onto source column 1, giving 0.2, and column 3 halfway
            // between source columns 1 and 2, giving the blend 0.3.
            Assert.Equal(0.2f, scaled.GetPixel(2, 1).a, 2);
            Assert.Equal(0.3f, scaled.GetPixel(3, 1).a, 2);
            Assert.Equal(2, ImageUtil.ScaleImage(source, 0.5f).width);
            // A factor of 0.5 still gives a texture 2 pixels wide, while 0.1 yields no texture at
            // all.
            Assert.Null(ImageUtil.ScaleImage(source, 0.1f));

            var colour = new Texture2D(2, 1, TextureFormat.RGB24, false);
            colour.SetPixel(0, 0, Color.red);
            colour.SetPixel(1, 0, Color.blue);
            // The middle pixel of the doubled red-blue pair takes half of each channel.
            Color mid = ImageUtil.ScaleImage(colour, 2f).GetPixel(1, 0);
            Assert.Equal(0.5f, mid.r, 2);
            Assert.Equal(0.5f, mid.b, 2);
        }

        [Fact]
        public void ScreenSizeNarrowsToASmallerDisplayAndFullScreenToSixteenByNine() {
            var screen = new ScreenSizeManager();
            try {
                Screen.currentResolution = new Resolution { width = 1366, height = 768 };
                // On a 1366 by 768 display the window takes the full display size, and the width
                // rate is the set screen width over 1366.
                screen.Init();
                Assert.Equal(1366, Screen.width);
                Assert.Equal(768, screen.screenHeight);
                Assert.Equal(1f, screen.GetWidthRate, 3);
                screen.screenWidth = 2732;
                Assert.Equal(2f, screen.GetWidthRate, 3);
                // Both expected current widths fit width × 1080 / height: 2732 × 1080 / 768 =
                // 3841.875 here, and 3440 × 1080 / 1440 = 2580 below.
                Assert.Equal(3841.875f, screen.GetCurrentWidth, 2);

                Screen.currentResolution = new Resolution { width = 3440, height = 1440 };
                // ResetResolution switches between full screen at the display width and the
                // windowed width of 1366 that Init set.
                screen.ResetResolution();
                Assert.True(screen.FullScreen && Screen.fullScreen);
                Assert.Equal(3440, Screen.width);
                screen.Update();
                Assert.Equal(2580f, screen.GetCurrentWidth, 2);
                screen.ResetResolution();
                Assert.False(screen.FullScreen || Screen.fullScreen);
                Assert.Equal(1366, Screen.width);

                screen.SwitchFullScreen();
                Assert.True(Screen.fullScreen);
                // Full screen takes 16:9 at the display height, 1440 × 16 / 9 = 2560. At 1920 by
                // 1200, where that would be 2133, the display width of 1920 is kept.
                Assert.Equal(2560, Screen.width);
                Assert.Equal(1440, Screen.height);
                screen.SwitchFullScreen();
                Assert.False(Screen.fullScreen);
                Screen.currentResolution = new Resolution { width = 1920, height = 1200 };
                screen.SwitchFullScreen();
                Assert.Equal(1920, Screen.width);

                Input.touchSupported = true;
                // With touch input reported, ResetResolution leaves the window windowed.
                screen.SetInitResolution();
                screen.ResetResolution();
                Assert.False(screen.FullScreen || Screen.fullScreen);
            } finally {
                // Screen and Input state are statics, so the windowed 1920 by 1080 at 60 Hz
                // without touch is put back for later tests.
                Screen.currentResolution = new Resolution { width = 1920, height = 1080, refreshRate = 60 };
                Screen.fullScreen = false;
                Input.touchSupported = false;
            }
        }

        [Fact]
        public void ColorConfigInitFillsTheTablesTheirRawDataAndGradients() {
            ColorConfig.Init();
            // The table entries are compared byte for byte; 768 matches 256 three-byte entries.
            Assert.Equal(new byte[] { 0xFF, 0x00, 0x00 }, ColorConfig.bgrTable[0]);
            Assert.Equal(new byte[] { 0x00, 0x00, 0xFF }, ColorConfig.GetRawData()[..3]);
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0x00 }, ColorConfig.rgbTable[128]);
            Assert.Equal(new byte[] { 0xFF, 0x81, 0x00 }, ColorConfig.rgbTable[64]);
            Assert.Equal(new byte[] { 0x00, 0xFF, 0x00 }, ColorConfig.rgbTable[255]);
            Assert.Equal(768, ColorConfig.GetSpeedRawData().Length);

            Texture2D speed = ColorConfig.GetSpeedTexture2D();
            Assert.Equal(Color.red, speed.GetPixel(0, 0));
            // The speed texture runs along y: row 0 is red and row 128 is yellow, the same colour
            // as rgbTable[128].
            Assert.Equal(new Color(1, 1, 0), speed.GetPixel(0, 128));
            Assert.Equal(Color.green, ColorConfig.gradient.colorKeys[2].color);
            Assert.Equal(0.3f, ColorConfig.gradient.colorKeys[2].time);
            Assert.Equal(4, ColorConfig.gradientIntersectionWarning.alphaKeys.Length);
        }

        [Fact]
        public void GenerateAppIdCountsOnAcrossInstancesThroughPlayerPrefs() {
            ProgramHost.ResetEngine();
            try {
                var first = new ConfigGlobal();
                // The counter lives in PlayerPrefs rather than in the instance, so a fresh
                // ConfigGlobal's Init picks up the last id, 2, and its next call gives 3.
                Assert.Equal(1u, first.GenerateAppId());
                Assert.Equal(2u, first.GenerateAppId());

                var second = new ConfigGlobal();
                CoroutineManager.StartMonoCoroutine(second.Init());
                Assert.True(ProgramHost.FramesUntil(() => second.AppId == 2, 5));
                Assert.Equal(3u, second.GenerateAppId());
            } finally {
                ProgramHost.Stop();
            }
        }

        [Fact]
        public void ToFrameDataCopiesItsFieldsAndParsesTheRgbBytes() {
            var points = new[] { new SdkPoint { x = 1 } };
            var record = new SdkFrameJsonData {
                positionX = 1, positionY = 2, positionZ = 3, positionTimestamp = 9, positionValid = true,
                points = points, pointCloudLength = 1, pointCloudValid = true, slamPointCloudLength = 5, slamPointCloudValid = true,
                rgbWidth = 1, rgbHeight = 1, rgbTimestamp = 7, rgbDataString = "12,0,255", rgbValid = true
            };
            var frame = new SdkFrameData();

            record.ToFrameData(frame);
            Assert.Equal(new Vector3(1, 2, 3), frame.position);
            Assert.Equal(9ul, frame.positionTimestamp);
            // The points array is shared by reference, not copied.
            Assert.Same(points, frame.points);
            Assert.Equal(7ul, frame.rgbTimestamp);
            Assert.True(frame.positionValid && frame.pointCloudValid && frame.rgbValid && frame.slamPointCloudValid);
            Assert.Equal(5u, frame.slamPointCloudLength);
            // The comma-separated text "12,0,255" becomes one byte per item.
            Assert.Equal(new byte[] { 12, 0, 255 }, frame.rgbData);

            // A record with only positionX set empties rgbData and clears the validity flags, so
            // nothing carries over from the earlier record.
            new SdkFrameJsonData { positionX = 5 }.ToFrameData(frame);
            Assert.Empty(frame.rgbData);
            Assert.False(frame.rgbValid || frame.slamPointCloudValid);

            var bad = new SdkFrameJsonData { positionX = 4, rgbDataString = "1,256" };
            // 256 does not fit a byte, so parsing throws OverflowException, yet the position
            // copied before the parse is already in the frame.
            Assert.Throws<OverflowException>(() => bad.ToFrameData(frame));
            Assert.Equal(4f, frame.position.x);
        }

        [Fact]
        public void FramePoolReusesRecycledFramesAndKeepsAtMostAHundred() {
            var pool = new SdkFrameDataPool();
            SdkFrameData frame = pool.Get();
            pool.Recycle(frame);
            // A recycled frame is handed out again by the next Get.
            Assert.Same(frame, pool.Get());

            var frames = new List<SdkFrameData>();
            for (int i = 0; i < 101; i++) {
                frames.Add(new SdkFrameData());
                pool.Recycle(frames[i]);
            }
            // Of 101 recycled frames only the first 100 are kept, and Get returns them last in,
            // first out, from index 99 down to 0. After that the pool makes a new frame.
            for (int i = 99; i >= 0; i--) {
                Assert.Same(frames[i], pool.Get());
            }
            SdkFrameData fresh = pool.Get();
            Assert.DoesNotContain(fresh, frames);
        }

        [Fact]
        public void LanguageLookupSkipsEmptyEntriesKeepsTheFirstAndAnswersNullForAnUnknownKey() {
            ProgramHost.ResetEngine();
            try {
                var data = (LanguageData)ScriptableObject.CreateInstance(typeof(LanguageData));
                data.languageInfoItems = new List<LanguageInfoItem> {
                    new LanguageInfoItem { key = 1, languageInfo = null },
                    new LanguageInfoItem { key = 1, languageInfo = new LanguageInfo { ch = "甲", en = "A" } },
                    new LanguageInfoItem { key = 1, languageInfo = new LanguageInfo { ch = "乙", en = "B" } }
                };
                LanguageModel.Instance.SetLanguageData(data);
                // The null entry is skipped and the first of the duplicate keys wins; passing null
                // afterwards keeps the data already set.
                LanguageModel.Instance.SetLanguageData(null);
                Assert.Equal("A", LanguageModel.GetLanguageInfo(1).en);
                // A key with no entry gives null from GetLanguageInfo and an empty string from
                // GetCurLanguageValue.
                Assert.Null(LanguageModel.GetLanguageInfo(LanguageKey.Language));
                Assert.Equal("", LanguageModel.GetCurLanguageValue(LanguageKey.Language));
            } finally {
                // Init is run on LanguageModel.Instance so that later tests do not see the data
                // set here.
                LanguageModel.Instance.Init();
                ProgramHost.Stop();
            }
        }

        [Fact]
        public void LogPathCleansLogsOlderThanThreeDaysOnly() {
            ProgramHost.ResetEngine();
            Application.dataPath = Path.Combine(ProgramHost.TempFolder, "Assets");
            // The log folder is AppLog, beside the Assets folder that dataPath names.
            string logs = Path.Combine(ProgramHost.TempFolder, "AppLog");
            Directory.CreateDirectory(logs);
            string old = Path.Combine(logs, "CarAppLog_" + TimeUtil.GetTimeFormat(DateTime.Now.AddDays(-4)) + ".txt");
            string recent = Path.Combine(logs, "CarAppLog_" + TimeUtil.GetTimeFormat(DateTime.Now.AddDays(-2)) + ".txt");
            string other = Path.Combine(logs, "notes_today.txt");
            foreach (var file in new[] { old, recent, other }) {
                File.WriteAllText(file, "");
            }

            // The old file disappears some time after the log path is asked for, so the test polls
            // for it instead of checking at once.
            string path = PathManager.Instance.GetLogPath();
            Assert.Equal(Path.GetFullPath(logs), Path.GetFullPath(Path.GetDirectoryName(path)));
            Assert.StartsWith("CarAppLog_", Path.GetFileName(path));
            Assert.True(SpinUntil(() => !File.Exists(old)));
            // A log two days old and a file not named like a log both stay.
            Assert.True(File.Exists(recent) && File.Exists(other));
            ProgramHost.Stop();
        }

        [Fact]
        public void FileCallsReadDeleteAndCopyTheVersionFiles() {
            ProgramHost.ResetEngine();
            string assets = Path.Combine(ProgramHost.TempFolder, "Assets");
            Application.dataPath = assets;
            string file = Path.Combine(ProgramHost.TempFolder, "a", "b", "data.bin");

            // Creates the missing a/b folders; called again further down on an existing file, it
            // deletes that file.
            FileCommonUtils.EnsureCanCreateFile(file);
            Assert.True(Directory.Exists(Path.GetDirectoryName(file)));
            Assert.False(FileCommonUtils.IsFileOpened(file));
            // A missing file gives null rather than an exception.
            Assert.Null(FileCommonUtils.GetFileData(file));
            File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
            Assert.Equal(new byte[] { 1, 2, 3 }, FileCommonUtils.GetFileData(file));
            Assert.False(FileCommonUtils.IsFileOpened(file));
            // An open stream elsewhere makes IsFileOpened true, even though that stream shares
            // read and write access.
            using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
                Assert.True(FileCommonUtils.IsFileOpened(file));
            }
            FileCommonUtils.EnsureCanCreateFile(file);
            Assert.False(File.Exists(file));
            File.WriteAllBytes(file, new byte[] { 1 });
            FileCommonUtils.FileDelete(file);
            Assert.False(File.Exists(file));

            string version = Path.Combine(assets, "Plugins", "x86_64", "VERSION");
            Directory.CreateDirectory(Path.GetDirectoryName(version));
            File.WriteAllText(version, "sdk 2.1");
            // The second copy overwrites the first in the folder above Assets. AppVersion.txt
            // inside Assets gets the app version with each underscore turned into a line break.
            FileCommonUtils.CopyVersionFile();
            File.WriteAllText(version, "sdk 2.2");
            FileCommonUtils.CopyVersionFile();
            Assert.Equal("sdk 2.2", File.ReadAllText(Path.Combine(ProgramHost.TempFolder, "VERSION")));
            Assert.Equal(Application.version.Replace("_", "\n"), File.ReadAllText(Path.Combine(assets, "AppVersion.txt")));
            ProgramHost.Stop();
        }

        /// <summary>
        /// Polls every 10 ms on a worker task and gives false if the condition does not hold within
        /// 5 seconds.
        /// </summary>
        private static bool SpinUntil(Func<bool> condition) {
            return Task.Run(() => {
                while (!condition()) {
                    System.Threading.Thread.Sleep(10);
                }
            }).Wait(5000);
        }
    }
}
