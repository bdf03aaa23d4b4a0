using System;
using System.IO;
using Assets.Scrips.Modules.RsMain;
using Assets.Scrips.Modules.RsMain.Levels.LevelUtils;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.Support {
    /// <summary>
    /// Starts the program as the Player does (Main in the first scene, the Player's objects in the
    /// Loading and SuperSensor scenes) on a fresh engine, with the sample device in a folder of its
    /// own; runs frames.
    /// </summary>
    internal static class ProgramHost {
        public const float FrameTime = 0.05f;

        public static readonly string Root = FindRoot();

        public static readonly string SampleDevice = Directory.GetFiles(Path.Combine(Root, "stubs", "SensorSdk", "SampleDevice"), "*.json")[0];

        public static string DeviceFolder { get; private set; }

        public static string TempFolder { get; private set; }

        private static bool _subscribed;

        /// <summary>
        /// A fresh engine with the program's paths; no script runs yet.
        /// </summary>
        public static void ResetEngine() {
            EngineHost.Reset();
            TempFolder = Path.Combine(Path.GetTempPath(), "sensor-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(TempFolder);
            Application.dataPath = Path.Combine(Root, "src", "Assets");
            Application.persistentDataPath = Path.Combine(TempFolder, "persistent");
        }

        /// <summary>
        /// Starts the program and runs it until the SuperSensor level has made its panels.
        /// </summary>
        public static void Start(bool withDevice = true) {
            ResetEngine();
            DeviceFolder = Path.Combine(TempFolder, "devices");
            Directory.CreateDirectory(DeviceFolder);
            if (withDevice) {
                File.Copy(SampleDevice, Path.Combine(DeviceFolder, Path.GetFileName(SampleDevice)));
            }
            Environment.SetEnvironmentVariable("SENSOR_SDK_DEVICES", DeviceFolder);
            if (!_subscribed) {
                SceneManager.sceneLoaded += Player.Program.OnSceneLoaded;
                _subscribed = true;
            }
            new GameObject("Main").AddComponent<Main>();
            Frames(20);
            Assert.Equal(LevelName.SuperSensor, SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// Runs frames of FrameTime game seconds each.
        /// </summary>
        public static void Frames(int count) {
            for (int i = 0; i < count; i++) {
                EngineHost.RunFrame(FrameTime);
            }
        }

        /// <summary>
        /// Runs frames until the condition holds or the real time runs out.
        /// </summary>
        public static bool FramesUntil(Func<bool> condition, double seconds = 10) {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition()) {
                if (DateTime.Now > end) {
                    return false;
                }
                EngineHost.RunFrame(FrameTime);
                System.Threading.Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>
        /// Quits: every object is destroyed, so Main stops the level and the SDK.
        /// </summary>
        public static void Stop() {
            EngineHost.Reset();
        }

        private static string FindRoot([System.Runtime.CompilerServices.CallerFilePath] string thisFile = "") {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(thisFile), "..", ".."));
        }
    }
}
