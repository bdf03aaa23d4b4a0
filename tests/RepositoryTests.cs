/*
 * Runs the whole program through ProgramHost and checks how sensor data reaches the scene. Devices
 * come from JSON files in ProgramHost.DeviceFolder, so copying, moving or deleting the sample file
 * adds a device, stops its frames or brings it back. The tests press buttons through the Ui
 * helper, which finds objects by hierarchy path, and compare the meshes, textures, materials and
 * labels with values read from the sample file. Recording tests write a .db3 into a temporary
 * folder and inspect it with SQLite queries through Ui.Query, and playback reads such a file back.
 * RenderBufferData is tested directly, without the host.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Assets.Libs.Core;
using Assets.Libs.Util.Event;
using Assets.Plugins.SensorSdk.Scripts;
using Assets.Scrips.Modules.RsConfig;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor.Data;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor.Data.BaseData;
using Assets.Scripts.Modules.RsLanguage;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tests.Support;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests {
    /// <summary>
    /// The repository joining the SDK to the panels: devices, live frames into the meshes and the
    /// RGB texture, point size, the frame/SLAM switch, recording, playback and the FPS label; then
    /// the rules they rest on (the frame buffer, failing records).
    /// </summary>
    public class RepositoryTests {
        /// <summary>
        /// Fetched again on each access from the Singleton, so each test sees the repository of the
        /// current run.
        /// </summary>
        private static SuperSensorRepository Repo => Singleton<SuperSensorRepository>.Instance;

        [Fact]
        public void DeviceManagerListsDevicesOpensTheFirstAndAClickOpensAnother() {
            ProgramHost.Start();
            try {
                Ui.Click(Ui.Main, "ButtonDeviceSetting");
                Assert.True(Ui.View.Find("WindowLayer/DeviceMangerPanel").gameObject.activeSelf);
                // Device rows appear some frames after the panel opens, so the test polls for
                // them.
                Assert.True(ProgramHost.FramesUntil(() => Ui.DeviceRows().Count == 1));
                Transform first = Ui.DeviceRows()[0];
                // The row is labelled with the device file's name without its extension.
                Assert.Equal(Path.GetFileNameWithoutExtension(ProgramHost.SampleDevice), Ui.Text(first, "Text (TMP)"));
                // The first device found is both online and opened without any click.
                Assert.True(Ui.Mark(first, "Online") && Ui.Mark(first, "Select"));

                // A copy of the sample under another name is listed as a second device.
                string secondFile = Path.Combine(ProgramHost.DeviceFolder, "0f0e0d0c-0000-4000-8000-000000000002.json");
                File.Copy(ProgramHost.SampleDevice, secondFile);
                Assert.True(ProgramHost.FramesUntil(() => Ui.DeviceRows().Count == 2));
                Transform second = Ui.DeviceRows()[1];
                Assert.True(Ui.Mark(second, "Online"));
                // Only the first device is opened automatically.
                Assert.False(Ui.Mark(second, "Select"));

                second.GetComponent<Button>().onClick.Invoke();
                // Selection moves: the clicked row gains its mark and the other loses it.
                Assert.True(Ui.Mark(second, "Select"));
                Assert.False(Ui.Mark(first, "Select"));

                File.Delete(secondFile);
                Assert.True(ProgramHost.FramesUntil(() => !Ui.Mark(second, "Online")));
                // A device whose file is gone is shown offline but keeps its row.
                Assert.Equal(2, Ui.DeviceRows().Count);
                File.Copy(ProgramHost.SampleDevice, secondFile);
                Assert.True(ProgramHost.FramesUntil(() => Ui.Mark(second, "Online")));
            } finally {
                ProgramHost.Stop();
            }
        }

        [Fact]
        public void LiveFramesReachTheMeshesAndTheFrameCloudClearsASecondAfterTheLastFrame() {
            ProgramHost.Start();
            try {
                Mesh cloud = Ui.Mesh("PointCloud");
                Assert.True(ProgramHost.FramesUntil(() => cloud.vertexCount > 0));
                // The mesh holds the valid points of one sample frame with y negated; which frame
                // it is depends on timing, hence Contains.
                Assert.Contains(Ui.SampleClouds("points"), f => f.SequenceEqual(cloud.vertices));

                string device = Directory.GetFiles(ProgramHost.DeviceFolder)[0];
                string away = Path.Combine(ProgramHost.TempFolder, "away.json");
                File.Move(device, away);
                var watch = Stopwatch.StartNew();
                // The stopwatch starts at the move, so at least one second passes from the last
                // possible frame to the cloud being cleared.
                Assert.True(ProgramHost.FramesUntil(() => cloud.vertexCount == 0));
                Assert.True(watch.ElapsedMilliseconds >= 1000);
                File.Move(away, device);
                Assert.True(ProgramHost.FramesUntil(() => cloud.vertexCount > 0));

                Ui.Click(Ui.Main, "ButtonSlamEnable");
                // Switching to SLAM clears the frame cloud at once, with no frame in between.
                Assert.Equal(0, cloud.vertexCount);
                Mesh slam = Ui.Mesh("PointCloudSlamParent/0");
                Assert.True(ProgramHost.FramesUntil(() => slam.vertexCount > 0));
                Assert.Contains(Ui.SampleClouds("slamPoints"), f => f.SequenceEqual(slam.vertices));
            } finally {
                ProgramHost.Stop();
            }
        }

        [Fact]
        public void RgbImageReachesTheTextureAndTheWindowClickSwapsViews() {
            ProgramHost.Start();
            try {
                Transform panel = Ui.View.Find("MainLayer/ImageTexturePanel");
                GameObject window = panel.Find("TopRight/WindowParent/RawImageRgb").gameObject;
                RawImage windowImage = window.GetComponent<RawImage>();
                Assert.False(window.activeSelf);

                Ui.Click(Ui.Main, "ButtonRgbImageEnable");
                Assert.True(window.activeSelf);
                // The sample image is 4 by 2, which is why the texture size is checked before its
                // pixels are read.
                Assert.True(ProgramHost.FramesUntil(() => windowImage.texture is Texture2D t && t.width == 4 && t.height == 2));
                var texture = (Texture2D)windowImage.texture;
                List<byte[]> images = JObject.Parse(File.ReadAllText(ProgramHost.SampleDevice))["frames"]
                    .Select(f => f["rgb"]["data"].ToObject<byte[]>()).ToList();
                // Pixel i lies at column i % 4 and row i / 4 and is compared with bytes 3i to 3i +
                // 2 as RGB with alpha 255; for i = 5 that is pixel (1, 1) against bytes 15, 16 and
                // 17. Any sample frame may be showing, so the test waits until one matches.
                Assert.True(ProgramHost.FramesUntil(() => images.Any(d => Enumerable.Range(0, 8).All(i =>
                    ((Color32)texture.GetPixel(i % 4, i / 4)).Equals(new Color32(d[3 * i], d[3 * i + 1], d[3 * i + 2], 255))))));
                Assert.False(panel.Find("Bg").gameObject.activeSelf);

                // The first click swaps views: the background shows, the centre image gets the RGB
                // texture and the small window shows the point-cloud camera's render target.
                window.GetComponent<Button>().onClick.Invoke();
                Assert.True(panel.Find("Bg").gameObject.activeSelf);
                Assert.Same(texture, panel.Find("Center/RawImage").GetComponent<RawImage>().texture);
                RenderTexture pointCloud = Assert.IsType<RenderTexture>(windowImage.texture);
                Assert.Same(pointCloud, GameObject.Find("MainCamera/MainCamera/PointCloudCamera").GetComponent<Camera>().targetTexture);
                // A second click swaps back: the centre image hides and the window shows the RGB
                // texture again.
                window.GetComponent<Button>().onClick.Invoke();
                Assert.False(panel.Find("Center/RawImage").gameObject.activeSelf);
                Assert.Same(texture, windowImage.texture);

                Ui.Click(Ui.Main, "ButtonRgbImageEnable");
                // Turning RGB off hides the window.
                Assert.False(window.activeSelf);
            } finally {
                ProgramHost.Stop();
            }
        }

        [Fact]
        public void PointSizeSliderResetAndPresetsReachTheMaterials() {
            ProgramHost.Start();
            try {
                // The frame cloud is read through material and the SLAM cloud through
                // sharedMaterial, and both must carry the size.
                Material frame = Ui.Node("PointCloud").GetComponent<MeshRenderer>().material;
                Material slam = Ui.Node("PointCloudSlamParent/0").GetComponent<MeshRenderer>().sharedMaterial;
                // Checks the configured size and the _PointSize of both materials together.
                void SizeIs(float size) {
                    Assert.Equal(size, Singleton<ConfigGlobal>.Instance.pointSize);
                    Assert.Equal(size, frame.GetFloat("_PointSize"));
                    Assert.Equal(size, slam.GetFloat("_PointSize"));
                }

                Ui.Main.Find("SliderParent/Slider").GetComponent<Slider>().value = 0.5f;
                SizeIs(0.5f);
                // The label shows the value formatted with "F1" in the current culture.
                Assert.Equal(0.5f.ToString("F1"), Ui.Text(Ui.Main, "SliderParent/Text (TMP)"));
                Ui.Click(Ui.Main, "SliderParent/ButtonTextPointsSize");
                // The reset button sets 0.005 and also moves the slider to it.
                SizeIs(0.005f);
                Assert.Equal(0.005f, Ui.Main.Find("SliderParent/Slider").GetComponent<Slider>().value);
                Ui.Click(Ui.Main, "ButtonSlamEnable");
                // Switching to SLAM sets a size of 0.0001, and switching back to frames sets 0.005
                // again.
                SizeIs(0.0001f);
                Ui.Click(Ui.Main, "ButtonFrameEnable");
                SizeIs(0.005f);
            } finally {
                ProgramHost.Stop();
            }
        }

        [Fact]
        public void FrameSlamSwitchReachesTheSdksShowConfig() {
            ProgramHost.Start();
            var seen = new List<(bool frame, bool slam)>();
            // Frames are reported as the validity pair of frame and SLAM points; null data is
            // skipped.
            Action<SdkFrameData, bool> listener = (data, timeOut) => {
                if (data != null) {
                    seen.Add((data.pointCloudValid, data.slamPointCloudValid));
                }
            };
            EventDispatcher.AddEventListener("UpdateSdkFrameData", listener);
            try {
                Assert.True(ProgramHost.FramesUntil(() => seen.Count > 0));
                // Frame points are on and SLAM points off by default.
                Assert.Equal((true, false), seen.Last());
                Ui.Click(Ui.Main, "ButtonSlamEnable");
                Assert.True(Ui.Mark(Ui.Main, "ButtonSlamEnable/Select") && !Ui.Mark(Ui.Main, "ButtonFrameEnable/Select"));
                seen.Clear();
                // Waits for at least two frames after the switch and checks only the latest, so
                // the result does not rest on the first frame after the click.
                Assert.True(ProgramHost.FramesUntil(() => seen.Count > 1));
                Assert.Equal((false, true), seen.Last());
                Ui.Click(Ui.Main, "ButtonFrameEnable");
                seen.Clear();
                Assert.True(ProgramHost.FramesUntil(() => seen.Count > 1));
                Assert.Equal((true, false), seen.Last());
            } finally {
                // Removed in finally because the dispatcher is static and would keep the listener
                // after the test.
                EventDispatcher.RemoveEventListener("UpdateSdkFrameData", listener);
                ProgramHost.Stop();
            }
        }

        [Fact]
        public void RecordWritesTheChosenTopicsIntoADb3() {
            ProgramHost.Start();
            try {
                string folder = Directory.CreateDirectory(Path.Combine(ProgramHost.TempFolder, "records")).FullName;
                Repo.SaveRecordData.SaveDirectory = folder;
                Ui.Click(Ui.Main, "ButtonSaveStart");
                Transform panel = Ui.View.Find("WindowLayer/SaveDataPanel");
                Assert.True(panel.gameObject.activeSelf);
                // The panel starts out showing the folder set on the repository.
                Assert.Equal(folder, Ui.Text(panel, "TopLeft/MainPanel/DirectorySelect/Image/Text (TMP)"));
                Ui.Click(panel, "TopLeft/MainPanel/StartSave");
                // Starting with no topic selected does not record; the hint shown is language
                // entry 23.
                Assert.Equal(LanguageModel.GetCurLanguageValue(23), Ui.Hint);

                List<Transform> items = Ui.Rows(panel.Find("TopLeft/MainPanel/TopicSelect/Scroll View/Viewport/Content"));
                Transform points = items.Single(i => Ui.Text(i, "Topic") == "/sensor/points");
                Transform rgb = items.Single(i => Ui.Text(i, "Topic") == "/sensor/rgb_image");
                points.GetComponent<Button>().onClick.Invoke();
                rgb.GetComponent<Button>().onClick.Invoke();
                // Dropdown index 1 is the gzip entry, as the compression check below expects; the
                // points topic keeps none.
                rgb.Find("Dropdown").GetComponent<TMP_Dropdown>().value = 1;
                Ui.Click(panel, "TopLeft/MainPanel/StartSave");
                // The panel closes and the writer starts at once, while the stop button appears
                // only a frame later.
                Assert.True(Repo.SaveRecordData.WriteSwitch);
                Assert.False(panel.gameObject.activeSelf);
                ProgramHost.Frames(1);
                Assert.True(Ui.Main.Find("ButtonSaveStart/ButtonSaveStop").gameObject.activeSelf);

                Ui.RunFor(1);
                Ui.Click(Ui.Main, "ButtonSaveStart/ButtonSaveStop");
                ProgramHost.Frames(1);
                Assert.False(Repo.SaveRecordData.WriteSwitch);
                Assert.False(Ui.Main.Find("ButtonSaveStart/ButtonSaveStop").gameObject.activeSelf);
                // The LEFT JOIN keeps a topic with no messages, with a count of 0, so a topic that
                // wrote nothing is still listed.
                var topics = Ui.Query(Directory.GetFiles(folder, "*.db3").Single(),
                    "SELECT t.name, t.compression, COUNT(m.id) FROM topics t LEFT JOIN messages m ON m.topic_id = t.id GROUP BY t.id ORDER BY t.id",
                    r => (r.GetString(0), r.GetString(1), r.GetInt64(2)));
                Assert.Equal(new[] { "/sensor/points", "/sensor/rgb_image" }, topics.Select(t => t.Item1));
                Assert.Equal(new[] { "none", "gzip" }, topics.Select(t => t.Item2));
                // About one second of recording gives more than two messages per topic, with the
                // same number for both topics.
                Assert.True(topics[0].Item3 > 2 && topics[0].Item3 == topics[1].Item3);
            } finally {
                ProgramHost.Stop();
            }
        }

        [Fact]
        public void PlaybackLoadsARecordAndThePlayerStepsThroughIt() {
            ProgramHost.Start();
            try {
                string folder = Directory.CreateDirectory(Path.Combine(ProgramHost.TempFolder, "records")).FullName;
                string file = Ui.Record(folder);
                // Reads each recorded points message with its timestamp and decodes its JSON
                // payload into the vertices the mesh should show: valid points only, y negated.
                var frames = Ui.Query(file,
                    "SELECT m.timestamp, m.data FROM messages m JOIN topics t ON t.id = m.topic_id WHERE t.name = '/sensor/points' ORDER BY m.timestamp",
                    r => (time: (ulong)r.GetInt64(0), cloud: JsonConvert.DeserializeObject<SdkPoint[]>(Encoding.UTF8.GetString((byte[])r.GetValue(1)))
                        .Where(p => p.Valid()).Select(p => new Vector3(p.x, -p.y, p.z)).ToArray()));
                int n = frames.Count;
                // A record of a real sensor takes a while to load: repeat each message so this one does too.
                Ui.Query(file, "INSERT INTO messages(topic_id, timestamp, data) SELECT topic_id, timestamp, data FROM messages, " +
                    "(WITH RECURSIVE k(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM k WHERE i < 1500) SELECT i FROM k)", r => 0);
                // Clearing the path means no file is chosen until the directory button is clicked.
                Repo.LoadRecordData.LoadFilePath = string.Empty;
                Repo.LoadRecordData.LoadDirectory = folder;

                Ui.Click(Ui.Main, "ButtonLoadStart");
                Transform panel = Ui.View.Find("WindowLayer/LoadDataPanel");
                Assert.True(panel.gameObject.activeSelf);
                Ui.Click(panel, "TopLeft/MainPanel/StartLoad");
                // Starting with no file chosen shows hint 24.
                Assert.Equal(LanguageModel.GetCurLanguageValue(24), Ui.Hint);
                Ui.Click(panel, "TopLeft/MainPanel/DirectorySelect/Image/Button");
                // The directory button picks the record, the only .db3 in the folder.
                Assert.Equal(file, Ui.Text(panel, "TopLeft/MainPanel/DirectorySelect/Image/Text (TMP)"));
                List<Transform> items = Ui.Rows(panel.Find("TopLeft/MainPanel/TopicSelect/Scroll View/Viewport/Content"));
                Assert.Equal(new[] { "/sensor/position", "/sensor/points" }, items.Select(i => Ui.Text(i, "Topic")));
                Ui.Click(panel, "TopLeft/MainPanel/StartLoad");
                // Starting with no topic selected shows hint 25.
                Assert.Equal(LanguageModel.GetCurLanguageValue(25), Ui.Hint);
                // Selects /sensor/points, the second row.
                items[1].GetComponent<Button>().onClick.Invoke();
                Ui.Click(panel, "TopLeft/MainPanel/StartLoad");
                Assert.False(panel.gameObject.activeSelf);

                ProgramHost.Frames(1);
                Transform loading = Ui.View.Find("LoadingLayer/LoadingDataPanel");
                Assert.True(loading.gameObject.activeSelf);
                Assert.StartsWith(LanguageModel.GetCurLanguageValue(28) + " ", Ui.Text(loading, "BottomCenter/Text (TMP)"));
                Transform player = Ui.View.Find("WindowLayer/PlayerPanel/BottomCenter/MainPanel");
                Assert.True(player.gameObject.activeInHierarchy);
                // The second argument is a limit in seconds, as RunFor shows, so the inflated
                // record has 20 seconds to load.
                Assert.True(ProgramHost.FramesUntil(() => !loading.gameObject.activeSelf, 20));

                // An empty path clicks the row itself; changing device during playback only shows
                // hint 29.
                Ui.Click(Ui.DeviceRows()[0], "");
                Assert.Equal(LanguageModel.GetCurLanguageValue(29), Ui.Hint);
                // The player still counts n frames after the inflation, so the test expects copies
                // that share a timestamp not to add frames.
                Assert.True(ProgramHost.FramesUntil(() => Ui.Text(player, "FrameCount") == $"{n}/{n}"));
                // The Pause button hides once playback reaches the last frame.
                Assert.True(ProgramHost.FramesUntil(() => !player.Find("Pause").gameObject.activeSelf));

                Mesh cloud = Ui.Mesh("PointCloud");
                void At(int index) {
                    Assert.True(ProgramHost.FramesUntil(() => Ui.Text(player, "FrameCount") == $"{index + 1}/{n}"));
                    // The label is the timestamp in nanoseconds shown as seconds with three
                    // decimals: 1234567890123 ns gives "1234.568".
                    Assert.Equal($"{frames[index].time / 1e9:F3}", Ui.Text(player, "TimeStamp"));
                    Assert.True(ProgramHost.FramesUntil(() => frames[index].cloud.SequenceEqual(cloud.vertices)));
                }
                Ui.Click(player, "PreFrame");
                // From the last frame, PreFrame steps back one frame and NextFrame steps forward
                // again.
                At(n - 2);
                Ui.Click(player, "NextFrame");
                At(n - 1);
                Ui.Click(player, "ReStart");
                // Waits up to 20 seconds for the restarted record to finish loading.
                Assert.True(ProgramHost.FramesUntil(() => !Repo.LoadRecordData.LoadingSwitch, 20));
                Ui.Click(player, "Pause");
                Assert.True(ProgramHost.FramesUntil(() => !player.Find("Pause").gameObject.activeSelf));
                int paused = Repo.LoadRecordData.CurrentFrameIndex;
                // Pausing before frame n - 2 shows that playback really restarted from the
                // beginning.
                Assert.True(paused < n - 2);
                At(paused);
                Ui.Click(player, "Play");
                Assert.True(ProgramHost.FramesUntil(() => player.Find("Pause").gameObject.activeSelf));
                At(n - 1);

                Ui.Click(player, "Exit");
                ProgramHost.Frames(1);
                // Exit stops the reader and hides the player after one frame.
                Assert.False(Repo.LoadRecordData.ReaderSwitch);
                Assert.False(player.gameObject.activeInHierarchy);
            } finally {
                ProgramHost.Stop();
            }
        }

        [Fact]
        public void FpsLabelShowsTheRateAndTheSdkVersion() {
            ProgramHost.Start();
            try {
                // At 50 ms a frame, 22 frames are a little over one second, enough for a rate to
                // be shown.
                ProgramHost.Frames(22);
                Assert.NotEmpty(SensorSdkApi.GetVersion());
                // Rate and version are separated by two spaces.
                Assert.Equal("20hz  v" + SensorSdkApi.GetVersion(), GameObject.Find("UIBase/FpsMono").GetComponent<TMP_Text>().text);
            } finally {
                ProgramHost.Stop();
            }
        }

        [Fact]
        public void RenderBufferHandsOutOnlyTheNewestFrameOnceAsACopy() {
            // Built on its own, without the host, so only the buffer's own code runs.
            var buffer = new RenderBufferData();
            var points = new[] { new SdkPoint { x = 1 }, new SdkPoint { x = 2 } };
            buffer.OnSdkFrame(new SdkFrame { points = points, pointCloudLength = 2, pointCloudValid = true });
            // This second frame replaces the first; it has one valid point, SLAM points marked
            // invalid and a 1 by 1 RGB image.
            buffer.OnSdkFrame(new SdkFrame {
                points = points, pointCloudLength = 1, pointCloudValid = true,
                slamPoints = points, slamPointCloudLength = 2, slamPointCloudValid = false,
                rgbWidth = 1, rgbHeight = 1, rgbData = new byte[] { 1, 2, 3 }, rgbValid = true
            });
            // Changing the caller's array after the push must not reach the buffer, which shows
            // the points were copied.
            points[0].x = 9;

            SdkFrameData data = buffer.GetFrameData();
            // Only the newest frame is handed out, with its length of 1.
            Assert.Equal(1u, data.pointCloudLength);
            Assert.Equal(1f, data.points[0].x);
            Assert.False(data.slamPointCloudValid);
            // Invalid SLAM points come out with a length of 0, even though the frame carried two.
            Assert.Equal(0u, data.slamPointCloudLength);
            // Only the first three bytes are compared, as the buffer's array may be longer than
            // the image.
            Assert.Equal(new byte[] { 1, 2, 3 }, data.rgbData.Take(3));
            // A frame is handed out once; the next read returns null until a new frame arrives.
            Assert.Null(buffer.GetFrameData());
        }

        [Fact]
        public void RecordingIntoAMissingFolderAndReadingAFileThatIsNotARecordFail() {
            ProgramHost.Start();
            try {
                Repo.SaveRecordData.SaveDirectory = Path.Combine(ProgramHost.TempFolder, "missing");
                Repo.SaveRecordData.FileFormat = "db3";
                // The writer is started directly, without the save panel, with a folder that does
                // not exist.
                Repo.SaveRecordData.StartWriter(new List<TopicSettingData> { new TopicSettingData { topic = "/sensor/points", compressedType = "none" } });
                ProgramHost.Frames(1);
                // After one frame the writer has stopped and the stop button never appears.
                Assert.False(Repo.SaveRecordData.WriteSwitch);
                Assert.False(Ui.Main.Find("ButtonSaveStart/ButtonSaveStop").gameObject.activeSelf);

                string notRecord = Path.Combine(ProgramHost.TempFolder, "notes.db3");
                // A text file with the record's extension, so it is listed as a record.
                File.WriteAllText(notRecord, "not a record");
                Repo.LoadRecordData.LoadDirectory = ProgramHost.TempFolder;
                Ui.Click(Ui.Main, "ButtonLoadStart");
                Transform panel = Ui.View.Find("WindowLayer/LoadDataPanel");
                Ui.Click(panel, "TopLeft/MainPanel/DirectorySelect/Image/Button");
                Assert.Equal(notRecord, Repo.LoadRecordData.LoadFilePath);
                // The file has no topics to list.
                Assert.Empty(Ui.Rows(panel.Find("TopLeft/MainPanel/TopicSelect/Scroll View/Viewport/Content")));
                Repo.LoadRecordData.MainSyncTopic = "/sensor/points";
                // The reader is started directly with a topic, skipping the panel's own checks.
                Repo.LoadRecordData.StartReader();
                ProgramHost.Frames(1);
                // The reader stops and the player never opens.
                Assert.False(Repo.LoadRecordData.ReaderSwitch);
                Assert.False(Ui.View.Find("WindowLayer/PlayerPanel").gameObject.activeSelf);
            } finally {
                ProgramHost.Stop();
            }
        }

        /// <summary>
        /// Reaching the panels' objects by the paths their code uses, and the test data.
        /// </summary>
        private static class Ui {
            public static Transform View => GameObject.Find("UIBase/PointCloudView").transform;

            public static Transform Main => View.Find("MainLayer/SuperSensorMainPanel/TopLeft");

            public static string Hint => Text(View, "CommonWindowLayer/HintPanel/Center/Parent/Bg/Text_Info");

            /// <summary>
            /// An empty path clicks the root itself.
            /// </summary>
            public static void Click(Transform root, string path) {
                (path == "" ? root : root.Find(path)).GetComponent<Button>().onClick.Invoke();
            }

            public static string Text(Transform root, string path) => root.Find(path).GetComponent<TMP_Text>().text;

            /// <summary>
            /// Online and selected marks are shown by enabling an Image, not by activating its
            /// object, so enabled is what is read.
            /// </summary>
            public static bool Mark(Transform row, string path) => row.Find(path).GetComponent<Image>().enabled;

            /// <summary>The active children: a list's rows made from its hidden template.</summary>
            public static List<Transform> Rows(Transform parent) {
                // Rows the list has hidden do not count.
                return Enumerable.Range(0, parent.childCount).Select(parent.GetChild).Where(c => c.gameObject.activeSelf).ToList();
            }

            public static List<Transform> DeviceRows() {
                // Leaves out the NoDevice row, so the count covers real devices only.
                return Rows(View.Find("WindowLayer/DeviceMangerPanel/TopLeft/DeviceManger/DeviceParent"))
                    .Where(r => r.name != "NoDevice").ToList();
            }

            public static Transform Node(string path) {
                // Under the scene's AutomaticDrive object; returns null if the path is not found.
                return GameObject.Find("AutomaticDrive").transform.Find("PerceptionResult/Apollo/OriginalPoint/" + path);
            }

            public static Mesh Mesh(string path) => Node(path).GetComponent<MeshFilter>().mesh;

            /// <summary>Each sample frame's valid points, y mirrored as the meshes show them.</summary>
            public static List<Vector3[]> SampleClouds(string part) {
                // Reads every entry of the sample file's frames array, taking the points under the
                // given key.
                return JObject.Parse(File.ReadAllText(ProgramHost.SampleDevice))["frames"]
                    .Select(f => f[part].ToObject<SdkPoint[]>().Where(p => p.Valid()).Select(p => new Vector3(p.x, -p.y, p.z)).ToArray())
                    .ToList();
            }

            public static void RunFor(double seconds) {
                // The condition never holds, so this always runs for the full time; the result is
                // ignored.
                ProgramHost.FramesUntil(() => false, seconds);
            }

            /// <summary>Records the points and the position for about two seconds; the file made.</summary>
            public static string Record(string folder) {
                // Writes into the given folder; Single below throws unless this is the folder's
                // only .db3, so the folder must not hold one already.
                Repo.SaveRecordData.SaveDirectory = folder;
                Repo.SaveRecordData.FileFormat = "db3";
                Repo.SaveRecordData.StartWriter(new List<TopicSettingData> {
                    new TopicSettingData { topic = "/sensor/position", compressedType = "none" },
                    new TopicSettingData { topic = "/sensor/points", compressedType = "none" }
                });
                RunFor(2);
                // The file is read as soon as StopWriter returns.
                Repo.SaveRecordData.StopWriter();
                return Directory.GetFiles(folder, "*.db3").Single();
            }

            public static List<T> Query<T>(string file, string sql, Func<SqliteDataReader, T> row) {
                // Pooling is off so that disposing the connection releases the file, leaving it
                // free for the program to open.
                using var connection = new SqliteConnection($"Data Source={file};Pooling=False");
                connection.Open();
                using var command = connection.CreateCommand();
                command.CommandText = sql;
                // For a statement that returns no rows, Read returns false at once and the list
                // stays empty.
                using var reader = command.ExecuteReader();
                var list = new List<T>();
                while (reader.Read()) {
                    list.Add(row(reader));
                }
                return list;
            }
        }
    }
}
