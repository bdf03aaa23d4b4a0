// Stand-in for the sensor maker's SDK and its device, written for this project: the SDK (a wrapper
// of a native library) and the hardware behind it cannot be had. Devices are the <uuid>.json files
// in the folder named by SENSOR_SDK_DEVICES; records are SQLite .db3 files (see SdkRecord.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;

namespace Assets.Plugins.SensorSdk.Scripts
{
    /// <summary>
    /// The SDK's calls. Device events and frames are handed to the callbacks given to Start on the
    /// SDK's own thread, which ticks about 10 times a second and looks at the device folder about
    /// once a second. Calls return 0 on success and a negative code on failure.
    /// </summary>
    public static class SensorSdkApi
    {
        public const string DevicesVariable = "SENSOR_SDK_DEVICES";
        private const int TickMs = 100;

        internal static readonly object Sync = new object();
        private static readonly Dictionary<string, Device> Devices = new Dictionary<string, Device>();
        private static Action<SdkDeviceEvent> _onDeviceEvent;
        private static Action<SdkFrame> _onFrame;
        private static Thread _thread;
        private static volatile bool _running;
        private static bool _showPos = true, _showFrame = true, _showSlam = true, _showRgb = true;
        private static RecordWriter _writer;
        private static RecordReader _reader;

        /// <summary>
        /// Starts the SDK's thread. The callbacks run on that thread.
        /// </summary>
        public static int Start(Action<SdkDeviceEvent> onDeviceEvent, Action<SdkFrame> onFrame)
        {
            lock (Sync)
            {
                _onDeviceEvent = onDeviceEvent;
                _onFrame = onFrame;
                if (_running)
                {
                    return 0;
                }

                _running = true;
                _thread = new Thread(Run) { IsBackground = true, Name = "SensorSdk" };
                _thread.Start();
            }

            return 0;
        }

        /// <summary>
        /// Stops the thread, closes the writer and the reader and forgets the devices.
        /// </summary>
        public static int Stop()
        {
            Thread thread;
            lock (Sync)
            {
                if (!_running)
                {
                    return 0;
                }

                _running = false;
                thread = _thread;
                _thread = null;
            }

            thread.Join();
            StopWriter();
            StopReader();
            lock (Sync)
            {
                Devices.Clear();
            }

            return 0;
        }

        public static string GetVersion()
        {
            return typeof(SensorSdkApi).Assembly.GetName().Version?.ToString(3) ?? string.Empty;
        }

        /// <summary>
        /// op 1 opens a known device (it streams its frames while online), 0 closes it.
        /// </summary>
        public static int OperatorDevice(string uuid, byte op)
        {
            lock (Sync)
            {
                if (uuid == null || !Devices.TryGetValue(uuid, out var device))
                {
                    return -1;
                }

                if (op > 1)
                {
                    return -2;
                }

                device.open = op == 1;
                return 0;
            }
        }

        /// <summary>
        /// Which parts the SDK fills into each frame it hands on. This device has no triangles and
        /// no depth image, so those two choices change nothing.
        /// </summary>
        public static void SetShowConfig(bool pos, bool frame, bool slam, bool triangle, bool rgb, bool depth)
        {
            lock (Sync)
            {
                _showPos = pos;
                _showFrame = frame;
                _showSlam = slam;
                _showRgb = rgb;
            }
        }

        public static List<SdkTopicConfig> GetTopicConfigList()
        {
            var list = new List<SdkTopicConfig>();
            for (int i = 0; i < RecordFormat.TopicNames.Length; i++)
            {
                list.Add(new SdkTopicConfig
                {
                    topic = RecordFormat.TopicNames[i],
                    type = RecordFormat.TopicTypes[i],
                    compressedTypes = new List<string>(RecordFormat.Compressions)
                });
            }

            return list;
        }

        public static List<string> GetFileFormatList()
        {
            return new List<string> { RecordFormat.FileFormat };
        }

        /// <summary>
        /// Starts recording the given topics, each with its compression, into a new timestamped file
        /// in the directory. Any open writer is closed first.
        /// </summary>
        public static int StartWriter(string directory, string fileFormat, IList<string> topics,
            IList<string> compressedTypes)
        {
            StopWriter();
            int ret = RecordWriter.Open(directory, fileFormat, topics, compressedTypes, out var writer);
            lock (Sync)
            {
                _writer = writer;
            }

            return ret;
        }

        public static int StopWriter()
        {
            RecordWriter writer;
            lock (Sync)
            {
                writer = _writer;
                _writer = null;
            }

            writer?.Dispose();
            return writer == null ? -1 : 0;
        }

        /// <summary>
        /// The topic names of a record file; empty when it is not a record.
        /// </summary>
        public static List<string> GetRecordTopicList(string filePath)
        {
            return RecordReader.ListTopics(filePath);
        }

        /// <summary>
        /// Loads a record in the background, then plays one frame per message of the main topic.
        /// The live stream pauses until StopReader. Any open reader is closed first.
        /// </summary>
        public static int StartReader(string filePath, string mainTopic)
        {
            int ret = RecordReader.Open(filePath, mainTopic, out var reader);
            lock (Sync)
            {
                _reader?.Cancel();
                _reader = reader;
            }

            return ret;
        }

        public static int StopReader()
        {
            lock (Sync)
            {
                if (_reader == null)
                {
                    return -1;
                }

                _reader.Cancel();
                _reader = null;
                return 0;
            }
        }

        public static int Play()
        {
            lock (Sync)
            {
                return _reader == null ? -1 : _reader.SetPlaying(true);
            }
        }

        public static int Pause()
        {
            lock (Sync)
            {
                return _reader == null ? -1 : _reader.SetPlaying(false);
            }
        }

        /// <summary>
        /// Moves by count frames (negative: back), clamped to the record, and hands on that frame.
        /// </summary>
        public static int SkipFrame(int count)
        {
            lock (Sync)
            {
                return _reader == null ? -1 : _reader.Skip(count);
            }
        }

        public static SdkReaderStatus GetReaderStatus()
        {
            lock (Sync)
            {
                return _reader == null ? new SdkReaderStatus() : _reader.Status();
            }
        }

        private static void Run()
        {
            int tick = 0;
            while (_running)
            {
                if (tick++ % (1000 / TickMs) == 0)
                {
                    ScanDevices();
                }

                foreach (var frame in NextFrames())
                {
                    Emit(frame);
                }

                Thread.Sleep(TickMs);
            }
        }

        /// <summary>
        /// Each &lt;uuid&gt;.json in the device folder is an online device; a change raises an event.
        /// </summary>
        private static void ScanDevices()
        {
            var present = new SortedDictionary<string, string>(StringComparer.Ordinal);
            var folder = Environment.GetEnvironmentVariable(DevicesVariable);
            if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
            {
                foreach (var file in Directory.GetFiles(folder, "*.json"))
                {
                    present[Path.GetFileNameWithoutExtension(file)] = file;
                }
            }

            var events = new List<SdkDeviceEvent>();
            lock (Sync)
            {
                foreach (var pair in present)
                {
                    if (!Devices.TryGetValue(pair.Key, out var device))
                    {
                        device = new Device { uuid = pair.Key };
                        Devices.Add(pair.Key, device);
                    }

                    if (!device.online)
                    {
                        device.online = true;
                        device.path = pair.Value;
                        events.Add(new SdkDeviceEvent(device.uuid, 1));
                    }
                }

                foreach (var device in Devices.Values)
                {
                    if (device.online && !present.ContainsKey(device.uuid))
                    {
                        device.online = false;
                        device.frames = null;
                        events.Add(new SdkDeviceEvent(device.uuid, 0));
                    }
                }
            }

            foreach (var e in events)
            {
                _onDeviceEvent?.Invoke(e);
            }
        }

        private static List<SdkFrame> NextFrames()
        {
            var frames = new List<SdkFrame>();
            lock (Sync)
            {
                if (_reader != null)
                {
                    var frame = _reader.Next();
                    if (frame != null)
                    {
                        frames.Add(frame);
                    }

                    return frames;
                }

                foreach (var device in Devices.Values.Where(d => d.open && d.online))
                {
                    var frame = device.NextFrame();
                    if (frame != null)
                    {
                        frames.Add(frame);
                    }
                }
            }

            return frames;
        }

        /// <summary>
        /// Records the whole frame, then hands on the parts the show config asks for.
        /// </summary>
        private static void Emit(SdkFrame frame)
        {
            SdkFrame shown = frame.Clone();
            lock (Sync)
            {
                _writer?.Write(frame);
                shown.positionValid &= _showPos;
                shown.pointCloudValid &= _showFrame;
                shown.slamPointCloudValid &= _showSlam;
                shown.rgbValid &= _showRgb;
            }

            _onFrame?.Invoke(shown);
        }

        private sealed class Device
        {
            public string uuid;
            public string path;
            public bool online;
            public bool open;
            public List<DeviceFrameJson> frames;
            private int _next;
            private ulong _loop;

            /// <summary>
            /// The device's frames in order, in a loop; each loop is stamped later by the record's span
            /// plus one tick. A file that cannot be read gives no frames until the device comes back.
            /// </summary>
            public SdkFrame NextFrame()
            {
                if (frames == null)
                {
                    try
                    {
                        frames = JsonConvert.DeserializeObject<DeviceFileJson>(File.ReadAllText(path))?.frames;
                    }
                    catch (Exception)
                    {
                        frames = null;
                    }

                    frames ??= new List<DeviceFrameJson>();
                    _next = 0;
                }

                if (frames.Count == 0)
                {
                    return null;
                }

                var f = frames[_next];
                ulong span = frames[frames.Count - 1].timestamp - frames[0].timestamp + TickMs * 1000000UL;
                ulong timestamp = f.timestamp + _loop * span;
                if (++_next == frames.Count)
                {
                    _next = 0;
                    _loop++;
                }

                return f.ToFrame(timestamp);
            }
        }
    }

#pragma warning disable CS0649 // filled by the JSON reader
    /// <summary>A device file: the frames the device sees.</summary>
    internal class DeviceFileJson
    {
        public List<DeviceFrameJson> frames;
    }

    internal class DeviceFrameJson
    {
        public ulong timestamp;
        public float[] position;
        public SdkPoint[] points;
        public SdkPoint[] slamPoints;
        public RgbJson rgb;

        public SdkFrame ToFrame(ulong time)
        {
            var frame = new SdkFrame { timestamp = time };
            RecordFormat.SetPosition(frame, position, time);
            RecordFormat.SetPoints(frame, points, false);
            RecordFormat.SetPoints(frame, slamPoints, true);
            RecordFormat.SetRgb(frame, rgb, time);
            return frame;
        }
    }

    /// <summary>An RGB24 image; data holds width * height * 3 bytes.</summary>
    internal class RgbJson
    {
        public uint width;
        public uint height;
        public byte[] data;
    }
#pragma warning restore CS0649
}
