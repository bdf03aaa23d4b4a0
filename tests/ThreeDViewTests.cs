using System.Collections;
using System.Reflection;
using System.Threading;
using Assets.Libs.Core;
using Assets.Libs.Core.Base.Managers;
using Assets.Scrips.Modules.RsComponents;
using Assets.Scrips.Modules.RsConfig;
using Assets.Scrips.Modules.RsConfig.CameraData;
using Assets.Scrips.Modules.RsMain.Levels;
using Assets.Scrips.Modules.RsMain.Levels.LevelUtils;
using Tests.Support;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests {
    /// <summary>
    /// The 3D view: ThreeDInteractionPanel's buttons, face pick and axis labels, and CameraProperty on the
    /// scene's main camera (a camera under a parent turned to look along -X, a synced camera, AutomaticDrive).
    /// </summary>
    public class ThreeDViewTests {
        private static Camera _camera;
        private static Camera _synced;
        private static Transform _model;

        private static CameraConfig Config => Singleton<ConfigGlobal>.Instance.CameraConfig;

        private static Transform Panel => GameObject.Find("UIBase/PointCloudView").transform.Find("MainLayer/ThreeDInteractionPanel");

        /// <summary>Starts the program; the SuperSensor scene holds the camera rig as it loads, as a scene would.</summary>
        private static void StartWithCamera() {
            SceneManager.sceneLoaded += PutCameraInScene;
            try {
                ProgramHost.Start();
            } finally {
                SceneManager.sceneLoaded -= PutCameraInScene;
            }
        }

        private static void PutCameraInScene(Scene scene, LoadSceneMode mode) {
            if (scene.name != LevelName.SuperSensor) {
                return;
            }
            _model = new GameObject("AutomaticDrive").transform;
            _camera = NewCamera("MainCamera");
            _camera.gameObject.tag = "MainCamera";
            _synced = NewCamera("SyncCamera");
            CameraProperty property = _camera.gameObject.AddComponent<CameraProperty>();
            property.currentCamera = _camera;
            property.paramSyncCameraList.Add(_synced);
        }

        private static Camera NewCamera(string name) {
            var root = new GameObject(name);
            root.transform.localRotation = Quaternion.Euler(0, -90, 0);
            var camera = new GameObject(name).AddComponent<Camera>();
            camera.transform.SetParent(root.transform, false);
            return camera;
        }

        private static void Stop() {
            EventSystem.pointerOverGameObject = false;
            ProgramHost.Stop();
        }

        private static void Click(string button) => Panel.Find("TopRight/" + button).GetComponent<Button>().onClick.Invoke();

        /// <summary>The face pick as the panel's ray would make it (no physics here).</summary>
        private static void PickFace(string faceName) {
            object level = Singleton<LevelEngine>.Instance.level;
            object manager = level.GetType().GetField("_uiManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(level);
            var presenters = (IDictionary)typeof(BasePresenterManager).GetField("_presenters", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
            object panel = presenters["ThreeDInteractionPanel"];
            panel.GetType().GetMethod("UpdateView", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, new object[] { faceName });
        }

        private static void AssertNear(Vector3 expected, Vector3 actual) {
            Assert.True((expected - actual).magnitude < 1e-3f, $"expected {expected}, was {actual}");
        }

        /// <summary>Moves the mouse by (dx, dy) pixels with the matching mouse axes, and runs a frame.</summary>
        private static void Drag(float dx, float dy) {
            Input.SetMousePosition(Input.mousePosition + new Vector3(dx, dy, 0));
            Input.SetAxis("Mouse X", dx == 0 ? 0 : Mathf.Sign(dx));
            Input.SetAxis("Mouse Y", dy == 0 ? 0 : Mathf.Sign(dy));
            ProgramHost.Frames(1);
        }

        /// <summary>The camera's pitch as CameraProperty measures it: from its forward to -X, about Z.</summary>
        private static float Pitch() => Vector3.SignedAngle(_camera.transform.forward, new Vector3(-1, 0, 0), Vector3.forward);

        private static void Press(int button) {
            Input.SetMousePosition(new Vector3(500, 500, 0));
            Input.SetMouseButton(button, true);
            ProgramHost.Frames(1);
        }

        private static void Keys(bool down, params KeyCode[] keys) {
            foreach (KeyCode key in keys) {
                Input.SetKey(key, down);
            }
        }

        [Fact]
        public void FacePickAppliesTheViewsPoseAndResetReturnsToTheFreeView() {
            StartWithCamera();
            try {
                CameraPose free = Config.cameraPoseConfig[CameraView.FrontView];
                AssertNear(free.position, _camera.transform.localPosition);
                Assert.False(_camera.orthographic);

                PickFace("Cube_top");
                Assert.Equal(CameraView.Top, Config.currentCameraView);
                CameraPose top = Config.cameraPoseConfig[CameraView.Top];
                foreach (Camera camera in new[] { _camera, _synced }) {
                    AssertNear(top.position, camera.transform.localPosition);
                    Assert.True(camera.orthographic);
                    Assert.Equal(top.size, camera.orthographicSize);
                }
                AssertNear(new Vector3(-36f, -4.35f, 0.174999f), _camera.transform.parent.localPosition);
                Assert.True(Quaternion.Euler(0, 0, 90) == _model.localRotation);
                Assert.True(Panel.Find("TopRight/BtnRotateLeft").gameObject.activeSelf);

                Click("BtnReset");
                Assert.Equal(CameraView.FrontView, Config.currentCameraView);
                Assert.False(Panel.Find("TopRight/BtnRotateLeft").gameObject.activeSelf);
                Assert.False(Panel.Find("TopRight/BtnRotateRight").gameObject.activeSelf);
                AssertNear(free.position, _camera.transform.localPosition);
                AssertNear(Vector3.zero, _camera.transform.parent.localPosition);
                Assert.Equal(free.fov, _synced.fieldOfView);
                Assert.True(Quaternion.identity == _model.localRotation);
            } finally {
                Stop();
            }
        }

        [Fact]
        public void RotateButtonsTurnTheCameraAboutItsZInFixedViewsOnly() {
            StartWithCamera();
            try {
                Click("BtnRotateLeft");
                Assert.True(Quaternion.identity == _camera.transform.localRotation);

                PickFace("Cube_left");
                Click("BtnRotateLeft");
                Assert.True(Quaternion.Euler(0, 0, -90) == _camera.transform.localRotation);
                Assert.True(Quaternion.Euler(0, 0, -90) == _synced.transform.localRotation);
                Click("BtnRotateRight");
                Click("BtnRotateRight");
                Assert.True(Quaternion.Euler(0, 0, 90) == _synced.transform.localRotation);
            } finally {
                Stop();
            }
        }

        [Fact]
        public void AxisLabelsFollowTheAxisModelOnTheUiCamera() {
            StartWithCamera();
            try {
                // A UI camera of one world unit a pixel, 100 in front of the panel's plane.
                Camera uiCamera = GameObject.Find("UIBase/UICamera").GetComponent<Camera>();
                uiCamera.orthographic = true;
                uiCamera.orthographicSize = Screen.height / 2f;
                uiCamera.transform.position = new Vector3(0, 0, -100);
                Transform axis = Panel.Find("TopRight/AxisRoot/AxisParent");
                axis.Find("ModelX").localPosition = new Vector3(10, 0, 0);
                axis.Find("ModelY").localPosition = new Vector3(0, 10, 0);
                var labelX = (RectTransform)Panel.Find("TopRight/AxisX");
                var labelY = (RectTransform)Panel.Find("TopRight/AxisY");

                Thread.Sleep(60);
                ProgramHost.Frames(1);
                AssertNear(new Vector3(10, 0, 0), labelX.anchoredPosition3D);
                AssertNear(new Vector3(0, 10, 0), labelY.anchoredPosition3D);

                PickFace("Cube_top");
                Assert.True(_model.localRotation == axis.localRotation);
                Thread.Sleep(60);
                ProgramHost.Frames(1);
                AssertNear(new Vector3(0, 10, 0), labelX.anchoredPosition3D);
                AssertNear(new Vector3(-10, 0, 0), labelY.anchoredPosition3D);
            } finally {
                Stop();
            }
        }

        [Fact]
        public void AxisHidesWhileTheRgbWindowIsInFullView() {
            StartWithCamera();
            try {
                Button window = GameObject.Find("UIBase/PointCloudView").transform
                    .Find("MainLayer/ImageTexturePanel/TopRight/WindowParent/RawImageRgb").GetComponent<Button>();
                GameObject axis = Panel.Find("TopRight/AxisRoot/AxisParent").gameObject;
                window.onClick.Invoke();
                Assert.False(axis.activeSelf);
                window.onClick.Invoke();
                Assert.True(axis.activeSelf);
            } finally {
                Stop();
            }
        }

        [Fact]
        public void KeysMoveTheFreeViewAlongTheCamerasAxes() {
            StartWithCamera();
            try {
                Transform t = _camera.transform;
                Vector3 start = t.position;
                Keys(true, KeyCode.W, KeyCode.D, KeyCode.E);
                ProgramHost.Frames(1);
                Keys(false, KeyCode.W, KeyCode.D, KeyCode.E);
                float step = 8f * ProgramHost.FrameTime;
                AssertNear(start + (t.forward + t.right + t.up) * step, t.position);
                AssertNear(t.localPosition, _synced.transform.localPosition);

                Keys(true, KeyCode.S, KeyCode.A, KeyCode.Q);
                ProgramHost.Frames(1);
                Keys(false, KeyCode.S, KeyCode.A, KeyCode.Q);
                AssertNear(start, t.position);
            } finally {
                Stop();
            }
        }

        [Fact]
        public void WheelZoomsAlongForwardInTheFreeViewAndScalesTheSizeInFixedViews() {
            StartWithCamera();
            try {
                Transform t = _camera.transform;
                Vector3 start = t.position;
                Input.SetAxis("Mouse ScrollWheel", -0.1f);
                ProgramHost.Frames(1);
                AssertNear(start - t.forward, t.position);
                AssertNear(t.localPosition, _synced.transform.localPosition);

                PickFace("Cube_right");
                start = t.position;
                ProgramHost.Frames(1);
                Assert.Equal(4f * 0.92f, _camera.orthographicSize, 4);
                Assert.Equal(4f * 0.92f, _synced.orthographicSize, 4);
                Input.SetAxis("Mouse ScrollWheel", 0.1f);
                ProgramHost.Frames(1);
                Assert.Equal(4f * 0.92f * 1.08f, _camera.orthographicSize, 4);
                AssertNear(start, t.position);
            } finally {
                Stop();
            }
        }

        [Fact]
        public void LeftDragTurnsTheModelAndOrbitsThePitchUpTo82Degrees() {
            StartWithCamera();
            try {
                Transform t = _camera.transform;
                float distance = t.position.magnitude;
                Press(0);
                Drag(100, 0);
                Assert.True(Quaternion.Euler(0, -50, 0) == _model.localRotation);
                Assert.True(_model.localRotation == Panel.Find("TopRight/AxisRoot/AxisParent").localRotation);

                Drag(0, 20);
                Assert.Equal(5f, Pitch(), 2);
                Assert.Equal(distance, t.position.magnitude, 3);
                for (int i = 0; i < 30; i++) {
                    Drag(0, 20);
                }
                float pitch = Pitch();
                Assert.InRange(pitch, 77f, 82f);
                Assert.True(Quaternion.Euler(pitch, 0, 0) == Panel.Find("TopRight/AxisRoot").localRotation);
                Assert.True(t.localRotation == _synced.transform.localRotation);

                // A sideways drag does not pitch.
                Drag(100, 10);
                Assert.Equal(pitch, Pitch(), 3);
            } finally {
                Stop();
            }
        }

        [Fact]
        public void RightDragPansTheFreeAndTheFixedViews() {
            StartWithCamera();
            try {
                Transform t = _camera.transform;
                Vector3 start = t.position;
                Press(1);
                Drag(100, 0);
                float perPixel = 2f * Mathf.Tan(22.5f * Mathf.Deg2Rad) / Screen.height;
                AssertNear(start - t.right * (100 * perPixel * 10f), t.position);
                AssertNear(t.localPosition, _synced.transform.localPosition);
                Input.SetMouseButton(1, false);
                ProgramHost.Frames(1);

                PickFace("Cube_bottom");
                start = t.position;
                Press(1);
                Drag(0, -100);
                AssertNear(start + t.up * (100 * 0.19f * 4f * 0.01f), t.position);
            } finally {
                Stop();
            }
        }

        [Fact]
        public void NothingMovesWhileThePointerIsOverUi() {
            StartWithCamera();
            try {
                EventSystem.pointerOverGameObject = true;
                Transform t = _camera.transform;
                Vector3 start = t.position;
                Keys(true, KeyCode.W);
                Input.SetAxis("Mouse ScrollWheel", 0.1f);
                Press(0);
                Drag(100, 20);
                Assert.True(Quaternion.identity == _model.localRotation);
                AssertNear(start, t.position);

                PickFace("Cube_back");
                start = t.position;
                Input.SetMouseButton(0, false);
                Press(1);
                Drag(100, 20);
                AssertNear(start, t.position);
                Assert.Equal(4f, _camera.orthographicSize);
            } finally {
                Stop();
            }
        }
    }
}
