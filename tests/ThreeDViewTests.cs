/*
 * Drives the 3D view of the running program through its real inputs: buttons are clicked by
 * invoking onClick, faces are picked through reflection, and mouse, key and wheel state is set on
 * Input before each frame. Every test starts the program with ProgramHost and reads the camera,
 * its synced twin, the model and the panel through lookups redone on each access. Every test stops
 * in a finally block. Expected poses come from the CameraConfig held by ConfigGlobal, the same
 * table the view code reads. Input state set by a test stays set across frames until the test
 * changes it.
 */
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
using UnityEngine.UI;
using Xunit;

namespace Tests {
    /// <summary>
    /// The 3D view: ThreeDInteractionPanel's buttons, face pick and axis labels, and CameraProperty on the
    /// scene's main camera as the Player's scene holds it (looking along -X, with the EDL camera synced).
    /// </summary>
    public class ThreeDViewTests {
        /// <summary>
        /// These lookups run again on every access, so after the level reloads they return the new
        /// scene's objects rather than destroyed ones.
        /// </summary>
        private static Camera MainCamera => Camera.main;

        /// <summary>
        /// The first camera in CameraProperty's sync list; the tests expect it to copy the main
        /// camera's pose, projection and size.
        /// </summary>
        private static Camera Synced => Camera.main.GetComponent<CameraProperty>().paramSyncCameraList[0];

        private static Transform Model => GameObject.Find("AutomaticDrive").transform;

        private static CameraConfig Config => Singleton<ConfigGlobal>.Instance.CameraConfig;

        private static Transform Panel => GameObject.Find("UIBase/PointCloudView").transform.Find("MainLayer/ThreeDInteractionPanel");

        /// <summary>
        /// The pointer-over-UI flag is a static that the tests set by hand, so it is cleared
        /// explicitly before the engine reset.
        /// </summary>
        private static void Stop() {
            EventSystem.pointerOverGameObject = false;
            ProgramHost.Stop();
        }

        /// <summary>
        /// Invokes onClick directly, so a button acts even while hidden, which the free-view rotate
        /// check relies on.
        /// </summary>
        private static void Click(string button) => Panel.Find("TopRight/" + button).GetComponent<Button>().onClick.Invoke();

        /// <summary>The face pick as the panel's ray would make it (no physics here).</summary>
        private static void PickFace(string faceName) {
            // Walks private members by name: the current level's _uiManager, its presenter
            // dictionary keyed by panel name, then the panel's UpdateView with the face's name.
            // Renaming any of them makes GetField or GetMethod return null and the chain throw.
            object level = Singleton<LevelEngine>.Instance.level;
            object manager = level.GetType().GetField("_uiManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(level);
            var presenters = (IDictionary)typeof(BasePresenterManager).GetField("_presenters", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
            object panel = presenters["ThreeDInteractionPanel"];
            panel.GetType().GetMethod("UpdateView", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, new object[] { faceName });
        }

        private static void AssertNear(Vector3 expected, Vector3 actual) {
            // Compares by the length of the difference, so each component may be off by up to
            // about a thousandth.
            Assert.True((expected - actual).magnitude < 1e-3f, $"expected {expected}, was {actual}");
        }

        /// <summary>Moves the mouse by (dx, dy) pixels with the matching mouse axes, and runs a frame.</summary>
        private static void Drag(float dx, float dy) {
            Input.SetMousePosition(Input.mousePosition + new Vector3(dx, dy, 0));
            // The axes get only the sign of the move (-1, 0 or 1), while the mouse position
            // carries the pixel distance.
            Input.SetAxis("Mouse X", dx == 0 ? 0 : Mathf.Sign(dx));
            Input.SetAxis("Mouse Y", dy == 0 ? 0 : Mathf.Sign(dy));
            ProgramHost.Frames(1);
        }

        /// <summary>The camera's pitch as CameraProperty measures it: from its forward to -X, about Z.</summary>
        private static float Pitch() => Vector3.SignedAngle(MainCamera.transform.forward, new Vector3(-1, 0, 0), Vector3.forward);

        /// <summary>
        /// Also runs one frame with the button down, so the press and its start point at (500, 500)
        /// are recorded before any drag.
        /// </summary>
        private static void Press(int button) {
            Input.SetMousePosition(new Vector3(500, 500, 0));
            Input.SetMouseButton(button, true);
            ProgramHost.Frames(1);
        }

        /// <summary>
        /// Only sets key state; the caller runs the frame that reads it, and the keys stay down
        /// until released here again.
        /// </summary>
        private static void Keys(bool down, params KeyCode[] keys) {
            foreach (KeyCode key in keys) {
                Input.SetKey(key, down);
            }
        }

        [Fact]
        public void FacePickAppliesTheViewsPoseAndResetReturnsToTheFreeView() {
            ProgramHost.Start();
            try {
                // The free view uses the FrontView entry of the pose table, with a perspective
                // projection.
                CameraPose free = Config.cameraPoseConfig[CameraView.FrontView];
                AssertNear(free.position, MainCamera.transform.localPosition);
                Assert.False(MainCamera.orthographic);

                PickFace("Cube_top");
                Assert.Equal(CameraView.Top, Config.currentCameraView);
                CameraPose top = Config.cameraPoseConfig[CameraView.Top];
                foreach (Camera camera in new[] { MainCamera, Synced }) {
                    AssertNear(top.position, camera.transform.localPosition);
                    Assert.True(camera.orthographic);
                    Assert.Equal(top.size, camera.orthographicSize);
                }
                // Entering the Top view also shifts the camera's parent and turns the model 90
                // degrees about Z; reset puts both back to zero and identity.
                AssertNear(new Vector3(-36f, -4.35f, 0.174999f), MainCamera.transform.parent.localPosition);
                // Quaternion's == tolerates small float error, which an exact Assert.Equal on the
                // values would not.
                Assert.True(Quaternion.Euler(0, 0, 90) == Model.localRotation);
                Assert.True(Panel.Find("TopRight/BtnRotateLeft").gameObject.activeSelf);

                Click("BtnReset");
                Assert.Equal(CameraView.FrontView, Config.currentCameraView);
                Assert.False(Panel.Find("TopRight/BtnRotateLeft").gameObject.activeSelf);
                Assert.False(Panel.Find("TopRight/BtnRotateRight").gameObject.activeSelf);
                AssertNear(free.position, MainCamera.transform.localPosition);
                AssertNear(Vector3.zero, MainCamera.transform.parent.localPosition);
                Assert.Equal(free.fov, Synced.fieldOfView);
                Assert.True(Quaternion.identity == Model.localRotation);

                // The scene loaded again in a fixed view starts with that view's model turn and offset.
                PickFace("Cube_top");
                Camera before = MainCamera;
                // Reloading destroys the old camera, which then compares equal to null, so the
                // wait ends once the new scene's camera exists; one more frame lets its start-up
                // apply the fixed view.
                Singleton<LevelEngine>.Instance.LoadLevel(LevelName.SuperSensor);
                Assert.True(ProgramHost.FramesUntil(() => before == null && MainCamera != null));
                ProgramHost.Frames(1);
                AssertNear(new Vector3(-36f, -4.35f, 0.174999f), MainCamera.transform.parent.localPosition);
                Assert.True(Quaternion.Euler(0, 0, 90) == Model.localRotation);
            } finally {
                Stop();
            }
        }

        [Fact]
        public void RotateButtonsTurnTheCameraAboutItsZInFixedViewsOnly() {
            ProgramHost.Start();
            try {
                Click("BtnRotateLeft");
                // In the free view the left turn leaves the camera unrotated.
                Assert.True(Quaternion.identity == MainCamera.transform.localRotation);

                PickFace("Cube_left");
                Click("BtnRotateLeft");
                // Each click turns 90 degrees about the camera's Z: left gives -90, then two
                // rights give +90, and the synced camera follows each time.
                Assert.True(Quaternion.Euler(0, 0, -90) == MainCamera.transform.localRotation);
                Assert.True(Quaternion.Euler(0, 0, -90) == Synced.transform.localRotation);
                Click("BtnRotateRight");
                Click("BtnRotateRight");
                Assert.True(Quaternion.Euler(0, 0, 90) == Synced.transform.localRotation);
            } finally {
                Stop();
            }
        }

        [Fact]
        public void AxisLabelsFollowTheAxisModelOnTheUiCamera() {
            ProgramHost.Start();
            try {
                Transform axis = Panel.Find("TopRight/AxisRoot/AxisParent");
                axis.Find("ModelX").localPosition = new Vector3(10, 0, 0);
                axis.Find("ModelY").localPosition = new Vector3(0, 10, 0);
                var labelX = (RectTransform)Panel.Find("TopRight/AxisX");
                var labelY = (RectTransform)Panel.Find("TopRight/AxisY");

                // 60 ms of real time pass before the frame that is expected to move the labels.
                Thread.Sleep(60);
                ProgramHost.Frames(1);
                AssertNear(new Vector3(10, 0, 0), labelX.anchoredPosition3D);
                AssertNear(new Vector3(0, 10, 0), labelY.anchoredPosition3D);

                PickFace("Cube_top");
                Assert.True(Model.localRotation == axis.localRotation);
                Thread.Sleep(60);
                ProgramHost.Frames(1);
                // After the top pick the axis parent carries the model's 90-degree turn about Z,
                // which maps X at (10, 0, 0) to (0, 10, 0) and Y at (0, 10, 0) to (-10, 0, 0).
                AssertNear(new Vector3(0, 10, 0), labelX.anchoredPosition3D);
                AssertNear(new Vector3(-10, 0, 0), labelY.anchoredPosition3D);
            } finally {
                Stop();
            }
        }

        [Fact]
        public void AxisHidesWhileTheRgbWindowIsInFullView() {
            ProgramHost.Start();
            try {
                Button window = GameObject.Find("UIBase/PointCloudView").transform
                    .Find("MainLayer/ImageTexturePanel/TopRight/WindowParent/RawImageRgb").GetComponent<Button>();
                GameObject axis = Panel.Find("TopRight/AxisRoot/AxisParent").gameObject;
                // The first click puts the RGB window into full view and hides the axis; the
                // second click restores both.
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
            ProgramHost.Start();
            try {
                Transform t = MainCamera.transform;
                Vector3 start = t.position;
                Keys(true, KeyCode.W, KeyCode.D, KeyCode.E);
                ProgramHost.Frames(1);
                Keys(false, KeyCode.W, KeyCode.D, KeyCode.E);
                // Each held key moves 8 units per game second, so one frame of 0.05 s gives 0.4
                // along forward, right and up; the opposite keys then return exactly to the start.
                float step = 8f * ProgramHost.FrameTime;
                AssertNear(start + (t.forward + t.right + t.up) * step, t.position);
                AssertNear(t.localPosition, Synced.transform.localPosition);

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
            ProgramHost.Start();
            try {
                Transform t = MainCamera.transform;
                Vector3 start = t.position;
                Input.SetAxis("Mouse ScrollWheel", -0.1f);
                ProgramHost.Frames(1);
                // A scroll of -0.1 in the free view moves the camera one unit back along its
                // forward.
                AssertNear(start - t.forward, t.position);
                AssertNear(t.localPosition, Synced.transform.localPosition);

                PickFace("Cube_right");
                start = t.position;
                // The scroll axis still holds -0.1, so this frame already scales the fixed view's
                // size of 4 by 0.92 to 3.68. The next frame, at +0.1, multiplies by 1.08 to
                // 3.9744, with no change of position.
                ProgramHost.Frames(1);
                Assert.Equal(4f * 0.92f, MainCamera.orthographicSize, 4);
                Assert.Equal(4f * 0.92f, Synced.orthographicSize, 4);
                Input.SetAxis("Mouse ScrollWheel", 0.1f);
                ProgramHost.Frames(1);
                Assert.Equal(4f * 0.92f * 1.08f, MainCamera.orthographicSize, 4);
                AssertNear(start, t.position);
            } finally {
                Stop();
            }
        }

        [Fact]
        public void LeftDragTurnsTheModelAndOrbitsThePitchUpTo82Degrees() {
            ProgramHost.Start();
            try {
                Transform t = MainCamera.transform;
                float distance = t.position.magnitude;
                Press(0);
                Drag(100, 0);
                // A 100-pixel horizontal drag turns the model by -50 degrees about Y, and the axis
                // parent copies that turn.
                Assert.True(Quaternion.Euler(0, -50, 0) == Model.localRotation);
                Assert.True(Model.localRotation == Panel.Find("TopRight/AxisRoot/AxisParent").localRotation);

                Drag(0, 20);
                // A 20-pixel upward drag pitches 5 degrees while the camera keeps its distance
                // from the origin, so it orbits rather than moves.
                Assert.Equal(5f, Pitch(), 2);
                Assert.Equal(distance, t.position.magnitude, 3);
                for (int i = 0; i < 30; i++) {
                    Drag(0, 20);
                }
                // Thirty more steps would reach 155 degrees; the pitch stops at or below 82,
                // within one 5-degree step of it.
                float pitch = Pitch();
                Assert.InRange(pitch, 77f, 82f);
                // The axis root takes the pitch about its X, while the axis parent keeps the
                // model's turn.
                Assert.True(Quaternion.Euler(pitch, 0, 0) == Panel.Find("TopRight/AxisRoot").localRotation);
                Assert.True(t.localRotation == Synced.transform.localRotation);

                // A sideways drag does not pitch.
                Drag(100, 10);
                Assert.Equal(pitch, Pitch(), 3);

                // A press over UI dragged onto the scene turns by its own step from there.
                Input.SetMouseButton(0, false);
                ProgramHost.Frames(1);
                EventSystem.pointerOverGameObject = true;
                Press(0);
                // The 400-pixel jump made while over UI must add no turn: only the following
                // 100-pixel drag counts, giving the usual 50 degrees.
                Input.SetMousePosition(new Vector3(900, 500, 0));
                ProgramHost.Frames(1);
                EventSystem.pointerOverGameObject = false;
                Vector3 forward = Model.localRotation * Vector3.forward;
                Drag(100, 0);
                Assert.Equal(50f, Vector3.Angle(forward, Model.localRotation * Vector3.forward), 2);
            } finally {
                Stop();
            }
        }

        [Fact]
        public void RightDragPansTheFreeAndTheFixedViews() {
            ProgramHost.Start();
            try {
                Transform t = MainCamera.transform;
                Vector3 start = t.position;
                Press(1);
                Drag(100, 0);
                // The free-view pan per pixel is the view height at unit distance for a 45-degree
                // vertical angle, divided by the screen height and times 10. On a 1080-pixel
                // screen the 100-pixel drag moves about 0.77 units against the camera's right.
                float perPixel = 2f * Mathf.Tan(22.5f * Mathf.Deg2Rad) / Screen.height;
                AssertNear(start - t.right * (100 * perPixel * 10f), t.position);
                AssertNear(t.localPosition, Synced.transform.localPosition);
                Input.SetMouseButton(1, false);
                ProgramHost.Frames(1);

                PickFace("Cube_bottom");
                start = t.position;
                Press(1);
                Drag(0, -100);
                // In a fixed view the pan scales with the orthographic size of 4: 100 × 0.19 × 4 ×
                // 0.01 = 0.76 units up for a 100-pixel downward drag.
                AssertNear(start + t.up * (100 * 0.19f * 4f * 0.01f), t.position);
            } finally {
                Stop();
            }
        }

        [Fact]
        public void NothingMovesWhileThePointerIsOverUi() {
            ProgramHost.Start();
            try {
                // With the pointer over UI, held keys, the wheel and both drags leave the camera,
                // the model and the orthographic size unchanged.
                EventSystem.pointerOverGameObject = true;
                Transform t = MainCamera.transform;
                Vector3 start = t.position;
                Keys(true, KeyCode.W);
                Input.SetAxis("Mouse ScrollWheel", 0.1f);
                Press(0);
                Drag(100, 20);
                Assert.True(Quaternion.identity == Model.localRotation);
                AssertNear(start, t.position);

                PickFace("Cube_back");
                start = t.position;
                Input.SetMouseButton(0, false);
                Press(1);
                Drag(100, 20);
                AssertNear(start, t.position);
                Assert.Equal(4f, MainCamera.orthographicSize);

                // A drag released over UI leaves no start point: the next press on the scene only takes one.
                EventSystem.pointerOverGameObject = false;
                Drag(10, 0);
                Drag(10, 0);
                EventSystem.pointerOverGameObject = true;
                Input.SetMouseButton(1, false);
                ProgramHost.Frames(1);
                EventSystem.pointerOverGameObject = false;
                start = t.position;
                // The press lands far from the last drag point, and the camera stays put because
                // the release over UI dropped that point.
                Input.SetMousePosition(new Vector3(900, 100, 0));
                Input.SetMouseButton(1, true);
                ProgramHost.Frames(1);
                AssertNear(start, t.position);
            } finally {
                Stop();
            }
        }
    }
}
