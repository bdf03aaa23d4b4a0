/*
 * Drives the running program and checks what it shows. Most tests start the host, fire dispatcher
 * events or invoke button handlers, then read panels' activeSelf flags, texts and meshes, and stop
 * the host in a finally block so a failed assertion still tears it down. Timing is driven by
 * counting frames through ProgramHost.Frames and FramesUntil. The last tests use probe subclasses
 * of the level, presenter and manager bases that append each lifecycle hook to a Calls list, so
 * the order of calls can be compared as one space-joined string. ProbeManager.Last is static state
 * written by the probe panel and read by the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Libs.Core;
using Assets.Libs.Core.Base.Level;
using Assets.Libs.Core.Base.Managers;
using Assets.Libs.Core.Base.Presenters;
using Assets.Libs.NLog;
using Assets.Libs.Util.Event;
using Assets.Scrips.GarraRen;
using Assets.Scrips.Modules.RsEvent;
using Assets.Scrips.Modules.RsMain.Levels;
using Assets.Scrips.Modules.RsMain.Levels.LevelUtils;
using Assets.Scripts.Modules.RsLanguage;
using Michsky.MUIP;
using Tests.Support;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests {
    /// <summary>
    /// The framework: the level flow to the panels, the panels driven by their events, the language
    /// switch, LoadingLevel's progress, and the rules of the dispatcher, presenters, managers and levels.
    /// </summary>
    public class FrameworkTests {
        /// <summary>
        /// Panels that must be active once the level has started.
        /// </summary>
        private static readonly string[] MainPanels = { "MainLayer/SuperSensorMainPanel", "MainLayer/ThreeDInteractionPanel", "MainLayer/ImageTexturePanel" };

        /// <summary>
        /// Every other panel, all of which must still be hidden right after start.
        /// </summary>
        private static readonly string[] OtherPanels = {
            "WindowLayer/PlayerPanel", "WindowLayer/LoadDataPanel", "WindowLayer/SaveDataPanel", "WindowLayer/DeviceMangerPanel",
            "CommonWindowLayer/HintPanel", "CommonWindowLayer/AlertPanel", "LoadingLayer/LoadingPanel", "LoadingLayer/LoadingDataPanel", "LoadingLayer/TooltipPanel"
        };

        /// <summary>
        /// Looked up again on each access, so it follows the current scene after a reload; if the
        /// object is missing, GameObject.Find returns null and reading transform throws.
        /// </summary>
        private static Transform View => GameObject.Find("UIBase/PointCloudView").transform;

        /// <summary>
        /// Reads activeSelf, not activeInHierarchy, so a panel counts as shown by its own flag even
        /// under an inactive parent.
        /// </summary>
        private static bool Shown(string path) => View.Find(path).gameObject.activeSelf;

        [Fact]
        public void LevelFlowShowsTheMainPanelsAndCreatesTheScenePresenter() {
            ProgramHost.Start();
            try {
                Assert.IsType<SuperSensorLevel>(Singleton<LevelEngine>.Instance.level);
                Assert.All(MainPanels, p => Assert.True(Shown(p), p));
                Assert.All(OtherPanels, p => Assert.False(Shown(p), p));
                Transform cloud = GameObject.Find("AutomaticDrive").transform.Find("PerceptionResult/Apollo/OriginalPoint/PointCloud");
                // FramesUntil returns false if the condition is not met in time, so a cloud that
                // never fills fails the test rather than hanging it.
                Assert.True(ProgramHost.FramesUntil(() => cloud.GetComponent<MeshFilter>().mesh.vertexCount > 0));

                // The "N" format gives 32 hex digits without hyphens, so no earlier log line can
                // contain the marker.
                string marker = Guid.NewGuid().ToString("N");
                Log.Error(marker);
                // Flushes so the marker is on disk before the log files are scanned.
                NLog.LogManager.Flush();
                // Single throws unless exactly one log file holds the marker.
                string log = Directory.GetFiles(Path.Combine(ProgramHost.Root, "src", "AppLog")).Single(f => {
                    // FileShare.ReadWrite allows reading a file the logger still holds open for
                    // writing.
                    using (var reader = new StreamReader(new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))) {
                        return reader.ReadToEnd().Contains(marker);
                    }
                });
                // The second '_'-separated piece of the log file's name must parse as a time; the
                // test treats DateTime.MinValue as a failed parse.
                Assert.NotEqual(DateTime.MinValue, TimeUtil.GetTimeFromString(Path.GetFileNameWithoutExtension(log).Split('_')[1]));
            } finally {
                ProgramHost.Stop();
            }
        }

        [Fact]
        public void OnShowRendering4DPanelShowsAndHidesAPanel() {
            ProgramHost.Start();
            try {
                // The event carries a panel name and a show flag; both checks run with no frame in
                // between, so the handler must act at once.
                EventDispatcher.TriggerEvent("OnShowRendering4DPanel", "SaveDataPanel", true);
                Assert.True(Shown("WindowLayer/SaveDataPanel"));
                EventDispatcher.TriggerEvent("OnShowRendering4DPanel", "SaveDataPanel", false);
                Assert.False(Shown("WindowLayer/SaveDataPanel"));
            } finally {
                ProgramHost.Stop();
            }
        }

        [Fact]
        public void HintShowsThenHidesTwoSecondsAfterTheLastHint() {
            ProgramHost.Start();
            try {
                Transform hint = View.Find("CommonWindowLayer/HintPanel");
                EventDispatcher.TriggerEvent("OnShowHintChange", "first");
                // The counts fit a 50 ms frame: 30 frames are 1.5 s, which is still under the two
                // seconds.
                ProgramHost.Frames(30);
                Assert.True(hint.gameObject.activeSelf);
                EventDispatcher.TriggerEvent("OnShowHintChange", "second");
                // The text is replaced as soon as the second hint fires, with no frame in between.
                Assert.Equal("second", hint.Find("Center/Parent/Bg/Text_Info").GetComponent<TMP_Text>().text);
                ProgramHost.Frames(30);
                // This is 60 frames (3 s) after the first hint, so the panel is still visible only
                // because the second hint restarted the timer.
                Assert.True(hint.gameObject.activeSelf);
                ProgramHost.Frames(12);
                // This is 42 frames (2.1 s) after the second hint, just past two seconds.
                Assert.False(hint.gameObject.activeSelf);
            } finally {
                ProgramHost.Stop();
            }
        }

        [Fact]
        public void AlertButtonsCallTheirActionsAndHideIt() {
            ProgramHost.Start();
            try {
                Transform alert = View.Find("CommonWindowLayer/AlertPanel");
                var calls = new List<string>();
                foreach (string button in new[] { "BtnYes", "BtnNo", "BtnClose" }) {
                    // The explicit type arguments make the lambdas Action delegates; the
                    // dispatcher matches listeners by delegate type (see the dispatcher test), so
                    // the handler registered with this signature must receive them.
                    EventDispatcher.TriggerEvent<string, Action, Action>("OnShowAlertChange", "sure?", () => calls.Add("yes"), () => calls.Add("no"));
                    Assert.True(alert.gameObject.activeSelf);
                    Assert.Equal("sure?", alert.Find("Center/Parent/Info").GetComponent<TMP_Text>().text);
                    // Each pass shows the alert again first, so every button is tested from a
                    // visible alert.
                    alert.Find("Center/Parent/" + button).GetComponent<Button>().onClick.Invoke();
                    Assert.False(alert.gameObject.activeSelf);
                }
                // BtnClose hides the alert but calls neither action, so only the yes and no calls
                // are recorded.
                Assert.Equal(new[] { "yes", "no" }, calls);
            } finally {
                ProgramHost.Stop();
            }
        }

        [Fact]
        public void TooltipShowsItsTextOnHoverAndHides() {
            ProgramHost.Start();
            try {
                Transform tooltip = View.Find("LoadingLayer/TooltipPanel");
                GameObject device = View.Find("MainLayer/SuperSensorMainPanel/TopLeft/ButtonDeviceSetting").gameObject;
                var hover = device.GetComponent<GameObjectTriggerHoverOver>();
                // No real pointer exists, so the enter handler is called directly with
                // pointerEnter set to the hovered object.
                hover.OnPointerEnter(new PointerEventData(EventSystem.current) { pointerEnter = device });
                // The tooltip becomes active only after one frame.
                ProgramHost.Frames(1);
                Assert.True(tooltip.gameObject.activeSelf);
                Assert.Equal("设备管理", tooltip.Find("Parent/Tooltip/Text (TMP)").GetComponent<TMP_Text>().text);
                hover.OnPointerExit(new PointerEventData(EventSystem.current));
                // Leaving hides the tooltip at once, with no frame in between.
                Assert.False(tooltip.gameObject.activeSelf);
            } finally {
                ProgramHost.Stop();
            }
        }

        [Fact]
        public void LoadingShowsAndTimesOutAfterThirtySecondsWithAHint() {
            ProgramHost.Start();
            try {
                Transform loading = View.Find("LoadingLayer/LoadingPanel");
                Transform hint = View.Find("CommonWindowLayer/HintPanel");
                EventDispatcher.TriggerEvent("OnShowLoading", true);
                // At 50 ms a frame, 590 frames are 29.5 s, just under the 30-second timeout.
                ProgramHost.Frames(590);
                Assert.True(loading.gameObject.activeSelf);
                Assert.False(hint.gameObject.activeSelf);
                // 605 frames in total are 30.25 s, past the timeout, so loading is now hidden and
                // the timeout hint is showing.
                ProgramHost.Frames(15);
                Assert.False(loading.gameObject.activeSelf);
                Assert.True(hint.gameObject.activeSelf);
                // Compares with the current language's entry, so the check holds in either
                // language.
                Assert.Equal(LanguageModel.GetCurLanguageValue(LanguageKey.OperationTimedOut), hint.Find("Center/Parent/Bg/Text_Info").GetComponent<TMP_Text>().text);
                EventDispatcher.TriggerEvent("OnShowLoading", true);
                // Showing and then hiding at once closes the panel without waiting for the
                // timeout.
                EventDispatcher.TriggerEvent("OnShowLoading", false);
                Assert.False(loading.gameObject.activeSelf);
            } finally {
                ProgramHost.Stop();
            }
        }

        [Fact]
        public void LanguageSwitchLocalizesPanelTextsAndTooltips() {
            ProgramHost.Start();
            try {
                Transform main = View.Find("MainLayer/SuperSensorMainPanel/TopLeft");
                // The Chinese button is a child of the English one and is visible only while
                // Chinese is the current language.
                GameObject cn = main.Find("ButtonLanguageSwitchEn/ButtonLanguageSwitchCn").gameObject;
                GameObject device = main.Find("ButtonDeviceSetting").gameObject;
                TMP_Text tip = View.Find("LoadingLayer/TooltipPanel/Parent/Tooltip/Text (TMP)").GetComponent<TMP_Text>();
                // The save panel is hidden here, so this text shows whether hidden panels are
                // localized too.
                TMP_Text saveTip = View.Find("WindowLayer/SaveDataPanel/TopLeft/MainPanel/Tip").GetComponent<TMP_Text>();
                var hover = device.GetComponent<GameObjectTriggerHoverOver>();
                hover.OnPointerEnter(new PointerEventData(EventSystem.current) { pointerEnter = device });
                Assert.Equal("设备管理", tip.text);
                Assert.True(cn.activeSelf);

                // The button shown while Chinese is active switches the language to English.
                cn.GetComponent<Button>().onClick.Invoke();
                Assert.Equal(Language.En, LanguageModel.CurLanguage);
                Assert.False(cn.activeSelf);
                Assert.Equal("Record Data", saveTip.text);
                // The tooltip text is set when the pointer enters, so it must be hovered again
                // before it shows the new language.
                hover.OnPointerEnter(new PointerEventData(EventSystem.current) { pointerEnter = device });
                Assert.Equal("Device Manager", tip.text);

                // The English button switches back to Chinese and brings the Chinese button back.
                main.Find("ButtonLanguageSwitchEn").GetComponent<Button>().onClick.Invoke();
                Assert.Equal(Language.Ch, LanguageModel.CurLanguage);
                Assert.True(cn.activeSelf);
            } finally {
                ProgramHost.Stop();
            }
        }

        [Fact]
        public void LoadingLevelProgressReachesItsSlider() {
            ProgramHost.Start();
            try {
                // Loading a level goes through the Loading scene first: after one frame that scene
                // is active, and after the next frame the target scene is.
                Singleton<LevelEngine>.Instance.LoadLevel(LevelName.SuperSensor);
                ProgramHost.Frames(1);
                Assert.Equal(LevelName.Loading, SceneManager.GetActiveScene().name);
                Slider slider = GameObject.Find("SliderProgress").GetComponent<SliderManager>().mainSlider;
                EventDispatcher.TriggerEvent(EventConstGlobal.OnSceneLevelProgressChange, 0.5f);
                // The slider takes the progress value without waiting for a frame.
                Assert.Equal(0.5f, slider.value);
                ProgramHost.Frames(1);
                Assert.Equal(LevelName.SuperSensor, SceneManager.GetActiveScene().name);
                EventDispatcher.TriggerEvent(EventConstGlobal.OnSceneLevelProgressChange, 0.8f);
                // Once the target scene is active, progress events no longer move the slider,
                // which keeps its last value of 0.5.
                Assert.Equal(0.5f, slider.value);
                Assert.True(Shown(MainPanels[0]));
            } finally {
                ProgramHost.Stop();
            }
        }

        [Fact]
        public void DispatcherCallsEveryListenerOfTheTypesAndSurvivesRemovalsInATrigger() {
            var calls = new List<string>();
            Action second = () => calls.Add("second");
            // Removes the second listener while this trigger is running; calls holding only
            // "first" shows the removal takes effect within the same dispatch.
            Action first = () => { calls.Add("first"); EventDispatcher.RemoveEventListener("Fw.A", second); };
            Action<int> typed = i => calls.Add("int " + i);
            EventDispatcher.AddEventListener("Fw.A", first);
            EventDispatcher.AddEventListener("Fw.A", second);
            EventDispatcher.AddEventListener("Fw.A", typed);
            EventDispatcher.AddEventListener<int, string>("Fw.A", (i, s) => calls.Add(s + i));
            // Only listeners with no parameters run for a trigger with no arguments.
            EventDispatcher.TriggerEvent("Fw.A");
            Assert.Equal(new[] { "first" }, calls);
            EventDispatcher.TriggerEvent("Fw.A", 7);
            // A long argument matches no listener, because Action<int> is a different delegate
            // type.
            EventDispatcher.TriggerEvent("Fw.A", 7L);
            EventDispatcher.TriggerEvent("Fw.A", 8, "pair ");
            Assert.Equal(new[] { "first", "int 7", "pair 8" }, calls);

            EventDispatcher.RemoveEventListener("Fw.A", first);
            // Removing a listener that is already gone, or removing from an event that was never
            // registered, does nothing and does not throw.
            EventDispatcher.RemoveEventListener("Fw.A", first);
            EventDispatcher.RemoveEventListener("Fw.Unknown", first);
            // Triggering an event with no listeners is a no-op.
            EventDispatcher.TriggerEvent("Fw.Unknown", 1, 2, 3);
            EventDispatcher.TriggerEvent("Fw.A");
            // With both parameterless listeners removed, the count stays at 3.
            Assert.Equal(3, calls.Count);
            EventDispatcher.RemoveEventListener("Fw.A", typed);
        }

        [Fact]
        public void ManagerShowsPanelsThatListenAndDisposesThemInOrder() {
            ProgramHost.ResetEngine();
            var manager = new ProbeManager();
            // Create runs Init, which adds the probe panel, and then the manager's OnInitialized,
            // which hides all panels and shows the probe one through the Fw.Show event.
            manager.Create();
            // Last is set in the panel's InitComponent, which is how the test reaches the
            // presenter the manager built.
            Transform view = ProbeManager.Last.View;
            Assert.True(view.gameObject.activeSelf);
            Assert.True(ProbeManager.Last.isAlive);
            manager.Update();
            EventDispatcher.TriggerEvent("Fw.Show", "probe", false);
            // No presenter is named "none", so this event neither shows anything nor touches the
            // probe panel.
            EventDispatcher.TriggerEvent("Fw.Show", "none", true);
            Assert.False(view.gameObject.activeSelf);
            manager.Dispose();
            // After Dispose the manager's listener is removed, so the event no longer reaches the
            // panel.
            EventDispatcher.TriggerEvent("Fw.Show", "probe", true);
            Assert.False(view.gameObject.activeSelf);
            // Create gives InitComponent through OnInitialized, then Disable from DisableAll and
            // Enable from the show event; Update comes from manager.Update, Disable from the
            // "probe", false event, and the last three from Dispose.
            Assert.Equal("InitComponent AddListener AddEvent OnInitialized Disable Enable Update Disable RemoveListener RemoveEvent PreDispose",
                string.Join(" ", ProbeManager.Last.Calls));
            ProgramHost.Stop();
        }

        [Fact]
        public void LevelRunsInitOnceAndOnlyOnItsOwnScene() {
            ProgramHost.ResetEngine();
            var level = new ProbeLevel();
            level.Create();
            // Hooks the level to scene loads by hand, since the level is built outside the engine
            // here.
            SceneManager.sceneLoaded += level.OnSceneLoaded;
            ProgramHost.Frames(1);
            level.Update();
            Assert.Equal(LevelName.Loading, SceneManager.GetActiveScene().name);
            // While another scene is active, Update calls no hook.
            Assert.Empty(level.Calls);
            SceneManager.LoadScene(level.levelName);
            ProgramHost.Frames(1);
            level.Update();
            // A second load of the same scene does not call Init again.
            SceneManager.LoadScene(level.levelName);
            ProgramHost.Frames(1);
            level.Dispose();
            // A second Dispose adds no hooks, and an Update after Dispose calls LevelUpdate no
            // more.
            level.Dispose();
            level.Update();
            Assert.Equal("Init AddEvent OnInitialized LevelUpdate RemoveEvent PreDispose", string.Join(" ", level.Calls));
            ProgramHost.Stop();
        }

        private class ProbeLevel : BaseLevel {
            public readonly List<string> Calls = new List<string>();

            /// <summary>
            /// The setter ignores its value, so the name is always "FwProbe".
            /// </summary>
            public override string levelName { get => "FwProbe"; set { } }

            public override void Init() => Calls.Add("Init");

            public override void OnInitialized() => Calls.Add("OnInitialized");

            public override void LevelUpdate() => Calls.Add("LevelUpdate");

            public override void AddEvent() => Calls.Add("AddEvent");

            public override void RemoveEvent() => Calls.Add("RemoveEvent");

            public override void PreDispose() => Calls.Add("PreDispose");
        }

        private class ProbePanel : BaseUiFramePresenter {
            public readonly List<string> Calls = new List<string>();

            /// <summary>
            /// Exposes the transform the manager handed to AddPresenter.
            /// </summary>
            public Transform View => parent;

            /// <summary>
            /// Calls the base method so the panel's object is really activated and isAlive set; the
            /// probe only records the call.
            /// </summary>
            public override void Enable() {
                Calls.Add("Enable");
                base.Enable();
            }

            public override void Disable() {
                Calls.Add("Disable");
                base.Disable();
            }

            /// <summary>
            /// Does not call the base method; only the call is recorded.
            /// </summary>
            public override void Update() => Calls.Add("Update");

            protected override void InitComponent() {
                Calls.Add("InitComponent");
                ProbeManager.Last = this;
            }

            protected override void OnInitialized() => Calls.Add("OnInitialized");

            protected override void AddEvent() => Calls.Add("AddEvent");

            protected override void RemoveEvent() => Calls.Add("RemoveEvent");

            protected override void PreDispose() => Calls.Add("PreDispose");

            protected override void AddListener() => Calls.Add("AddListener");

            protected override void RemoveListener() => Calls.Add("RemoveListener");
        }

        private class ProbeManager : BasePresenterManager {
            public static ProbePanel Last;

            /// <summary>
            /// The view is a new, otherwise empty GameObject, so the presenter gets no components
            /// from a scene.
            /// </summary>
            protected override void Init() => AddPresenter<ProbePanel>("probe", new GameObject("FwProbeView").transform);

            protected override void AddEvent() => EventDispatcher.AddEventListener<string, bool>("Fw.Show", AlivePresenter);

            /// <summary>
            /// Passes the same method group as AddEvent; delegates made from the same method and
            /// target compare equal, so the removal finds the listener.
            /// </summary>
            protected override void RemoveEvent() => EventDispatcher.RemoveEventListener<string, bool>("Fw.Show", AlivePresenter);

            /// <summary>
            /// Hides every panel and then shows the probe panel by event, which yields the Disable
            /// then Enable in the recorded order.
            /// </summary>
            protected override void OnInitialized() {
                DisableAll();
                EventDispatcher.TriggerEvent("Fw.Show", "probe", true);
            }
        }
    }
}
