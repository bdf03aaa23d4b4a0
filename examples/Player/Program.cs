// The host's part of a start, in place of Unity's player and the project's scenes: it points
// Application.dataPath at src/Assets, puts Main into the first scene, puts LoadingLevel into the
// Loading scene, and runs frames. No more than that: everything else is the program's own code.
using System;
using System.IO;
using Assets.Scrips.Modules.RsMain.Levels;
using Assets.Scrips.Modules.RsMain.Levels.LevelUtils;
using Michsky.MUIP;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player {
    public static class Program {
        /// <summary>
        /// Runs the program until it quits, or for the frame count given as the first argument.
        /// </summary>
        public static void Main(string[] args) {
            string root = FindRepoRoot();
            Application.dataPath = Path.Combine(root, "src", "Assets");
            Application.persistentDataPath = Path.Combine(root, "src", "PersistentData");
            int frameCount = args.Length > 0 ? int.Parse(args[0]) : 0;
            Console.CancelKeyPress += (sender, e) => {
                e.Cancel = true;
                Application.Quit();
            };
            SceneManager.sceneLoaded += OnSceneLoaded;
            new GameObject("Main").AddComponent<Assets.Scrips.Modules.RsMain.Main>();
            EngineHost.Run(frameCount);
            EngineHost.Reset();
        }

        /// <summary>
        /// The Loading scene holds LoadingLevel with its two Inspector fields set.
        /// </summary>
        private static void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
            if (scene.name != LevelName.Loading) {
                return;
            }
            GameObject loading = new GameObject("LoadingLevel");
            LoadingLevel loadingLevel = loading.AddComponent<LoadingLevel>();
            loadingLevel.textLoadingLevelName = new GameObject("TextLoadingLevelName").AddComponent<TMP_Text>();
            loadingLevel.sliderProgress = new GameObject("SliderProgress").AddComponent<SliderManager>();
        }

        private static string FindRepoRoot() {
            DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "src", "Assets"))) {
                dir = dir.Parent;
            }
            return dir != null ? dir.FullName : Directory.GetCurrentDirectory();
        }
    }
}
