// The host's part of a start, in place of Unity's player and the project's scenes: it points
// Application.dataPath at src/Assets, puts Main into the first scene, puts into the Loading and
// SuperSensor scenes the objects that the code looks up there, and runs frames. No more than that:
// everything else is the program's own code.
using System;
using System.IO;
using Assets.PostBlendKit;
using Assets.Scrips.Modules.RsComponents;
using Assets.Scrips.Modules.RsMain.Levels;
using Assets.Scrips.Modules.RsMain.Levels.LevelUtils;
using Michsky.MUIP;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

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
        /// Puts in the scene's objects with their Inspector fields set, as the scene holds them. The Loading
        /// scene holds LoadingLevel; the SuperSensor scene holds the UI camera in front of the canvas, the
        /// camera rig, the point-cloud RenderTexture, CameraManger with the EDL camera, and the FPS label.
        /// </summary>
        public static void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
            if (scene.name == LevelName.Loading) {
                LoadingLevel loadingLevel = new GameObject("LoadingLevel").AddComponent<LoadingLevel>();
                loadingLevel.textLoadingLevelName = new GameObject("TextLoadingLevelName").AddComponent<TMP_Text>();
                loadingLevel.sliderProgress = new GameObject("SliderProgress").AddComponent<SliderManager>();
                return;
            }
            if (scene.name != LevelName.SuperSensor) {
                return;
            }
            // The canvas has one unit a pixel; its UI camera looks at it from 100 in front.
            Transform uiBase = new GameObject("UIBase").transform;
            Camera uiCamera = NewChild<Camera>("UICamera", uiBase);
            uiCamera.orthographic = true;
            uiCamera.orthographicSize = Screen.height / 2f;
            uiCamera.transform.position = new Vector3(0, 0, -100);

            // The rig looks along -X; the EDL camera shares the main camera's parent, pose and projection.
            Transform rig = new GameObject("MainCamera").transform;
            rig.localRotation = Quaternion.Euler(0, -90, 0);
            Camera mainCamera = NewChild<Camera>("MainCamera", rig);
            mainCamera.gameObject.tag = "MainCamera";
            Camera pointCloudCamera = NewChild<Camera>("PointCloudCamera", mainCamera.transform);
            Camera edlCamera = NewChild<Camera>("EdlCamera", rig);
            edlCamera.gameObject.AddComponent<ImageEffectCameraMono>();
            CameraProperty cameraProperty = mainCamera.gameObject.AddComponent<CameraProperty>();
            cameraProperty.currentCamera = mainCamera;
            cameraProperty.paramSyncCameraList.Add(edlCamera);

            GameObject.Find("UIBase/PointCloudView/MainLayer/ImageTexturePanel/TopRight/RenderTextureImage")
                .GetComponent<RawImage>().texture = new RenderTexture(Screen.width, Screen.height, 24);

            CameraManger cameraManger = new GameObject("CameraManger").AddComponent<CameraManger>();
            cameraManger.pointCloudCamera = pointCloudCamera.gameObject;
            cameraManger.edlCamera = edlCamera.gameObject;

            TMP_Text fpsLabel = NewChild<TMP_Text>("FpsMono", uiBase);
            fpsLabel.gameObject.AddComponent<FpsMono>().textPerformanceStatus = fpsLabel;
        }

        private static T NewChild<T>(string name, Transform parent) where T : Component {
            T component = new GameObject(name).AddComponent<T>();
            component.transform.SetParent(parent, false);
            return component;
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
