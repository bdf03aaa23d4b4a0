/*
 * Puts each scene component from RsComponents, RsCommon and PostBlendKit on a fresh GameObject,
 * sets its fields as a scene would, and drives it frame by frame through EngineHost.RunFrame or
 * ProgramHost.Frames, asserting on the state it leaves behind. Every test begins with
 * ProgramHost.ResetEngine or ProgramHost.Start and ends with ProgramHost.Stop, so engine state
 * does not carry from one test into the next. Input, pointer events and time steps are fed in by
 * hand, so each expected number follows from the frame lengths the test chooses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Libs.Core;
using Assets.Libs.Util.Event;
using Assets.PostBlendKit;
using Assets.Scrips.Modules.RsCommon;
using Assets.Scrips.Modules.RsCommon.UnityTimer;
using Assets.Scrips.Modules.RsComponents;
using Assets.Scrips.Modules.RsComponents.Rendering;
using Assets.Scrips.Modules.RsConfig;
using Tests.Support;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using LaneRenderTexture = Assets.Scrips.Modules.RsComponents.LaneRenderTexture;
using RenderingLaneRenderTexture = Assets.Scrips.Modules.RsComponents.Rendering.LaneRenderTexture;

namespace Tests {
    /// <summary>
    /// The scene components of RsComponents, RsCommon and PostBlendKit, each put on a GameObject
    /// with its Inspector fields set as a scene would, and run through their own Start/Update.
    /// </summary>
    public class ComponentTests {
        /// <summary>
        /// Each call builds a new GameObject holding just this one component, named so the object
        /// can be told apart.
        /// </summary>
        private static T Make<T>(string name) where T : Component {
            return new GameObject(name).AddComponent<T>();
        }

        /// <summary>
        /// The button field is left at its default, enum value 0, which is Left, so these events
        /// pass a left-button check.
        /// </summary>
        private static PointerEventData Pointer(int clickCount = 1) {
            return new PointerEventData(EventSystem.current) { clickCount = clickCount };
        }

        [Fact]
        public void BorderLightBlinksItsLightBetweenClearAndOpaque() {
            ProgramHost.ResetEngine();
            BorderLight border = Make<BorderLight>("Border");
            GameObject light = new GameObject("Light");
            light.transform.SetParent(border.transform, false);
            Image image = light.AddComponent<Image>();
            image.color = new Color(0.2f, 0.4f, 0.6f, 1f);

            // At the 0.05 fall per 0.05 s frame asserted next, 0.95 reaches 0 after about 16
            // frames of 0.06 s, which the 15..22 window below allows for.
            EngineHost.RunFrame(0.05f);
            Assert.Equal(1f, image.color.a);
            EngineHost.RunFrame(0.05f);
            Assert.Equal(0.95f, image.color.a, 3);
            var alphas = new List<float>();
            for (int i = 0; i < 60; i++) {
                EngineHost.RunFrame(0.06f);
                alphas.Add(image.color.a);
            }
            Assert.All(alphas, a => Assert.InRange(a, 0f, 1f));
            // IndexOf needs an alpha of exactly 0f, so the blink is expected to clamp at clear
            // rather than step past it.
            int clear = alphas.IndexOf(0f);
            Assert.InRange(clear, 15, 22);
            // The frame after the clear one must climb again, and full opacity must return later;
            // only the alpha changes, since green keeps its 0.4.
            Assert.True(alphas[clear + 1] > 0f);
            Assert.Contains(1f, alphas.Skip(clear));
            Assert.Equal(0.4f, image.color.g);
            ProgramHost.Stop();
        }

        [Fact]
        public void ButtonDragReportsTheOffsetFromThePressWhileHeld() {
            ProgramHost.ResetEngine();
            ButtonDrag button = Make<ButtonDrag>("Drag");
            var deltas = new List<Vector2>();
            // A first frame runs before the listener is added; the mouse then moves with no press,
            // and no delta may be reported.
            EngineHost.RunFrame(0.05f);
            button.AddListener(d => deltas.Add(d));

            Input.SetMousePosition(new Vector3(100, 100, 0));
            EngineHost.RunFrame(0.05f);
            Assert.Empty(deltas);
            button.OnPointerDown(Pointer());
            // Pressed at (100, 100) and moved to (130, 90), the reported offset is 130 - 100 = 30
            // and 90 - 100 = -10.
            Input.SetMousePosition(new Vector3(130, 90, 0));
            EngineHost.RunFrame(0.05f);
            Assert.Equal(new Vector2(30, -10), deltas.Single());
            button.OnPointerUp(Pointer());
            EngineHost.RunFrame(0.05f);
            button.OnPointerDown(Pointer());
            // Removed while still pressed, the listener must receive nothing more, so the delta
            // count stays at one.
            button.RemoveListener();
            EngineHost.RunFrame(0.05f);
            Assert.Single(deltas);
            ProgramHost.Stop();
        }

        [Fact]
        public void ButtonExtensionSplitsSingleAndDoubleClicks() {
            ProgramHost.ResetEngine();
            ButtonExtension button = Make<ButtonExtension>("Button");
            int clicks = 0, doubles = 0;
            button.onClick.AddListener(() => clicks++);
            button.OnDoubleClick.AddListener(() => doubles++);
            EngineHost.RunFrame(0.05f);

            // A clickCount of 1 raises onClick, 2 raises OnDoubleClick, and 3 raises neither.
            button.OnPointerClick(Pointer(1));
            Assert.Equal((1, 0), (clicks, doubles));
            button.OnPointerClick(Pointer(2));
            Assert.Equal((1, 1), (clicks, doubles));
            button.OnPointerClick(Pointer(3));
            Assert.Equal((1, 1), (clicks, doubles));
            // Neither a right click nor a click on a non-interactable button may raise an event,
            // as the unchanged counts show.
            button.OnPointerClick(new PointerEventData(EventSystem.current) { clickCount = 1, button = PointerEventData.InputButton.Right });
            button.interactable = false;
            button.OnPointerClick(Pointer(1));
            Assert.Equal((1, 1), (clicks, doubles));
            ProgramHost.Stop();
        }

        [Fact]
        public void ButtonMultipleClickCallsBackOnTheFifthQuickClick() {
            ProgramHost.ResetEngine();
            ButtonMultipleClick multiple = Make<ButtonMultipleClick>("Multiple");
            int calls = 0;
            multiple.AddListener(() => calls++);
            // One click is a press frame and a release frame of 0.05 s each, so five clicks take
            // 0.5 s.
            void Click() {
                Input.SetMouseButton(0, true);
                EngineHost.RunFrame(0.05f);
                Input.SetMouseButton(0, false);
                EngineHost.RunFrame(0.05f);
            }

            for (int i = 0; i < 4; i++) {
                Click();
            }
            Assert.Equal(0, calls);
            Click();
            Assert.Equal(1, calls);
            // A sixth click straight after the fifth must not call back again.
            Click();
            Assert.Equal(1, calls);
            // After a pause of 14 frames, four more quick clicks fall short of the five needed.
            ProgramHost.Frames(14);
            for (int i = 0; i < 4; i++) {
                Click();
            }
            Assert.Equal(1, calls);
            ProgramHost.Stop();
        }

        [Fact]
        public void AsyncProgressBarAmountMirrorsTheFirstBarEachFrame() {
            ProgramHost.ResetEngine();
            // The second bar is expected to copy the first bar's fillAmount within one frame of
            // each change.
            AsyncProgressBarAmount bar = Make<AsyncProgressBarAmount>("Progress");
            bar.imageFirst = Make<Image>("First");
            bar.imageSecond = Make<Image>("Second");

            bar.imageFirst.fillAmount = 0.3f;
            ProgramHost.Frames(1);
            Assert.Equal(0.3f, bar.imageSecond.fillAmount);
            bar.imageFirst.fillAmount = 0.7f;
            ProgramHost.Frames(1);
            Assert.Equal(0.7f, bar.imageSecond.fillAmount);
            ProgramHost.Stop();
        }

        [Fact]
        public void CommonFunctionMonoFlipsFullScreenAndBack() {
            ProgramHost.ResetEngine();
            CommonFunctionMono common = Make<CommonFunctionMono>("Common");
            ProgramHost.Frames(1);
            // The starting state is read, not assumed, so the test holds whichever mode the screen
            // begins in.
            bool before = Screen.fullScreen;

            common.SwitchFullScreen();
            Assert.Equal(!before, Screen.fullScreen);
            common.SwitchFullScreen();
            Assert.Equal(before, Screen.fullScreen);
            ProgramHost.Stop();
        }

        [Fact]
        public void GcTimerMonoCollectsOncePerIntervalOfScaledTime() {
            ProgramHost.ResetEngine();
            GcTimerMono timer = Make<GcTimerMono>("Gc");
            timer.gcInterval = 1f;
            // Gen-2 collections are counted from here; the runtime can run some of its own, so the
            // checks compare against 2 instead of an exact count.
            int start = GC.CollectionCount(2);

            ProgramHost.Frames(19);
            Assert.True(GC.CollectionCount(2) - start < 2);
            ProgramHost.Frames(2);
            int collected = GC.CollectionCount(2);
            Assert.True(collected - start >= 2);
            // With timeScale at 0, scaled time stops, and 40 further frames must bring fewer than
            // two more collections.
            Time.timeScale = 0f;
            ProgramHost.Frames(40);
            Assert.True(GC.CollectionCount(2) - collected < 2);
            ProgramHost.Stop();
        }

        [Fact]
        public void GridMeasureMonoBuildsItsLineGridOnceAtStart() {
            ProgramHost.ResetEngine();
            GridMeasureMono grid = Make<GridMeasureMono>("Grid");
            grid.interval = 10f;
            grid.sideHalfLength = 25f;
            grid.gridColor = Color.red;

            ProgramHost.Frames(1);
            Mesh mesh = grid.GetComponent<MeshFilter>().mesh;
            Material material = grid.GetComponent<MeshRenderer>().material;
            Assert.Equal("Unlit/Color", material.shader.name);
            Assert.Equal(Color.red, material.GetColor("_Color"));
            Assert.False(grid.GetComponent<MeshRenderer>().receiveShadows);
            // Twelve indices in Lines topology make six segments; five distinct values per axis
            // fit three lines each way at -10, 0 and 10, each running from -25 to 25.
            Assert.Equal(MeshTopology.Lines, mesh.GetTopology(0));
            Assert.Equal(Enumerable.Range(0, 12), mesh.GetIndices(0));
            Assert.Equal(12, mesh.uv.Length);
            Vector3[] v = mesh.vertices;
            Assert.All(v, p => Assert.Equal(0f, p.y));
            Assert.Equal(new[] { -25f, -10f, 0f, 10f, 25f }, v.Select(p => p.x).Distinct().OrderBy(x => x));
            Assert.Equal(new[] { -25f, -10f, 0f, 10f, 25f }, v.Select(p => p.z).Distinct().OrderBy(z => z));

            // The interval changes after Start, yet the vertex count stays 12, which shows the
            // mesh is built only once.
            grid.interval = 5f;
            ProgramHost.Frames(2);
            Assert.Equal(12, grid.GetComponent<MeshFilter>().mesh.vertexCount);
            ProgramHost.Stop();
        }

        [Fact]
        public void UnityTimerManagerFiresEachIntervalOnlyWhileRunning() {
            ProgramHost.ResetEngine();
            UnityTimerManager manager = Singleton<UnityTimerManager>.Instance;
            // Destroy first leaves the shared singleton stopped; the four frames that follow show
            // that items added before Init never fire.
            manager.Destroy();
            int fast = 0, slow = 0;
            // Each frame is 0.05 s, and the manager's Update is called by hand right after it.
            void Frames(int n) {
                for (int i = 0; i < n; i++) {
                    EngineHost.RunFrame(0.05f);
                    manager.Update();
                }
            }
            try {
                manager.AddUnityTimerItem(0.1f, () => fast++);
                var slowItem = new UnityTimerItem();
                slowItem.Init(0.25f, () => slow++);
                manager.AddUnityTimerItem(slowItem);
                Frames(4);
                Assert.Equal((0, 0), (fast, slow));

                manager.Init();
                Frames(12);
                // Twelve frames make 0.6 s: the 0.1 s item fires 6 times and the 0.25 s item
                // twice.
                Assert.Equal((6, 2), (fast, slow));
                manager.RemoveUnityTimerItem(slowItem);
                Frames(6);
                // With the slow item removed, six more frames, 0.3 s, add 3 fast calls.
                Assert.Equal((9, 2), (fast, slow));
                manager.Destroy();
                manager.AddUnityTimerItem(0f, () => fast++);
                // Once stopped again, even an item with a zero interval must not fire.
                Frames(4);
                Assert.Equal(9, fast);
            } finally {
                manager.Destroy();
                ProgramHost.Stop();
            }
        }

        [Fact]
        public void CameraMangerSwitchesToTheEdlCameraOnItsEvent() {
            // Start is used here rather than ResetEngine, because the test reaches the
            // CameraManger object by name with GameObject.Find.
            ProgramHost.Start();
            ConfigGlobal config = Singleton<ConfigGlobal>.Instance;
            try {
                CameraManger cameras = GameObject.Find("CameraManger").GetComponent<CameraManger>();
                Assert.True(cameras.pointCloudCamera.activeSelf);
                Assert.False(cameras.edlCamera.activeSelf);
                Assert.Same(cameras.edlCamera.GetComponent<ImageEffectCameraMono>(), ImageEffectCameraMono.Instance);
                // The EDL camera's blend texture is expected to match the screen size.
                Assert.Equal((Screen.width, Screen.height), (ImageEffectCameraMono.Instance.blendTex.width, ImageEffectCameraMono.Instance.blendTex.height));
                config.edlEnable = true;
                EventDispatcher.TriggerEvent("OnEdlEnableChange");
                Assert.False(cameras.pointCloudCamera.activeSelf);
                Assert.True(cameras.edlCamera.activeSelf);

                GameObject edl = cameras.edlCamera;
                // After the manager is destroyed and a frame has run, the event must leave the EDL
                // camera as it is.
                UnityEngine.Object.Destroy(cameras.gameObject);
                ProgramHost.Frames(1);
                config.edlEnable = false;
                EventDispatcher.TriggerEvent("OnEdlEnableChange");
                Assert.True(edl.activeSelf);

                RenderTexture blend = ImageEffectCameraMono.Instance.blendTex;
                UnityEngine.Object.Destroy(edl);
                ProgramHost.Frames(1);
                // Checked with == on the held reference, destroying the EDL camera is expected to
                // release its blend texture as well.
                Assert.True(blend == null);
            } finally {
                // ConfigGlobal is a singleton, so edlEnable is reset here even when an assertion
                // fails.
                config.edlEnable = false;
                ProgramHost.Stop();
            }
        }

        [Fact]
        public void RenderingComponentsAskForDepth() {
            ProgramHost.Start();
            // The fog sits on its own object, yet the main camera is expected to get Depth mode;
            // the two LaneRenderTexture aliases name same-named classes from two namespaces.
            Make<ScreenSpaceFog>("Fog");
            Camera lane = Make<Camera>("Lane");
            lane.gameObject.AddComponent<LaneRenderTexture>();
            Camera renderingLane = Make<Camera>("RenderingLane");
            renderingLane.gameObject.AddComponent<RenderingLaneRenderTexture>();
            ProgramHost.Frames(1);
            Assert.Equal(DepthTextureMode.Depth, Camera.main.depthTextureMode);
            Assert.Equal(DepthTextureMode.Depth, lane.depthTextureMode);
            Assert.Equal(DepthTextureMode.Depth, renderingLane.depthTextureMode);
            ProgramHost.Stop();
        }
    }
}
