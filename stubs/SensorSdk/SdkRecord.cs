// Stand-in for the sensor maker's SDK and its device, written for this project: the SDK's recorder
// and player. A record is a SQLite file (.db3) with a topics table and a messages table; each
// message is one part of one frame as JSON, gzip-compressed where its topic asks for it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;

namespace Assets.Plugins.SensorSdk.Scripts
{
    /// <summary>
    /// The topics (one per stream), the payloads and how a part is set into a frame.
    /// </summary>
    internal static class RecordFormat
    {
        public const string FileFormat = "db3";
        public const string Gzip = "gzip";
        public static readonly string[] TopicNames = { "/sensor/position", "/sensor/points", "/sensor/slam_points", "/sensor/rgb_image" };
        public static readonly string[] TopicTypes = { "sensor_sdk/Position", "sensor_sdk/PointCloud", "sensor_sdk/PointCloud", "sensor_sdk/Image" };
        public static readonly string[] Compressions = { "none", Gzip };

        public static void SetPosition(SdkFrame frame, float[] position, ulong time)
        {
            frame.positionValid = position != null && position.Length >= 3;
            if (frame.positionValid)
            {
                frame.positionX = position[0];
                frame.positionY = position[1];
                frame.positionZ = position[2];
                frame.positionTimestamp = time;
            }
        }

        public static void SetPoints(SdkFrame frame, SdkPoint[] points, bool slam)
        {
            if (slam)
            {
                frame.slamPoints = points;
                frame.slamPointCloudLength = (uint)(points?.Length ?? 0);
                frame.slamPointCloudValid = points != null;
            }
            else
            {
                frame.points = points;
                frame.pointCloudLength = (uint)(points?.Length ?? 0);
                frame.pointCloudValid = points != null;
            }
        }

        public static void SetRgb(SdkFrame frame, RgbJson rgb, ulong time)
        {
            frame.rgbValid = rgb?.data != null && rgb.data.Length >= (long)rgb.width * rgb.height * 3;
            if (frame.rgbValid)
            {
                frame.rgbWidth = rgb.width;
                frame.rgbHeight = rgb.height;
                frame.rgbData = rgb.data;
                frame.rgbTimestamp = time;
            }
        }

        /// <summary>
        /// The part of a frame that a topic carries, with its time; null when the frame lacks it.
        /// </summary>
        public static object Part(SdkFrame frame, int topic, out ulong time)
        {
            time = frame.timestamp;
            switch (topic)
            {
                case 0:
                    time = frame.positionTimestamp;
                    return frame.positionValid ? new[] { frame.positionX, frame.positionY, frame.positionZ } : null;
                case 1:
                    return frame.pointCloudValid ? frame.points.Take((int)frame.pointCloudLength).ToArray() : null;
                case 2:
                    return frame.slamPointCloudValid ? frame.slamPoints.Take((int)frame.slamPointCloudLength).ToArray() : null;
                default:
                    time = frame.rgbTimestamp;
                    return frame.rgbValid
                        ? new RgbJson { width = frame.rgbWidth, height = frame.rgbHeight, data = frame.rgbData }
                        : null;
            }
        }

        public static void SetPart(SdkFrame frame, int topic, string json, ulong time)
        {
            switch (topic)
            {
                case 0:
                    SetPosition(frame, JsonConvert.DeserializeObject<float[]>(json), time);
                    break;
                case 1:
                case 2:
                    SetPoints(frame, JsonConvert.DeserializeObject<SdkPoint[]>(json), topic == 2);
                    break;
                default:
                    SetRgb(frame, JsonConvert.DeserializeObject<RgbJson>(json), time);
                    break;
            }
        }

        public static byte[] Encode(object part, bool gzip)
        {
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(part));
            if (!gzip)
            {
                return bytes;
            }

            using var output = new MemoryStream();
            using (var zip = new GZipStream(output, CompressionLevel.Fastest))
            {
                zip.Write(bytes, 0, bytes.Length);
            }

            return output.ToArray();
        }

        public static string Decode(byte[] data, bool gzip)
        {
            if (!gzip)
            {
                return Encoding.UTF8.GetString(data);
            }

            using var zip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress);
            using var reader = new StreamReader(zip, Encoding.UTF8);
            return reader.ReadToEnd();
        }

        public static SqliteConnection Connect(string path, SqliteOpenMode mode)
        {
            var builder = new SqliteConnectionStringBuilder { DataSource = path, Mode = mode, Pooling = false };
            var connection = new SqliteConnection(builder.ToString());
            connection.Open();
            return connection;
        }
    }

    /// <summary>
    /// An open record file. Write is called on the SDK's thread under SensorSdkApi.Sync.
    /// </summary>
    internal sealed class RecordWriter : IDisposable
    {
        private SqliteConnection _connection;
        private readonly Dictionary<int, (long id, bool gzip)> _topics = new Dictionary<int, (long, bool)>();

        public static int Open(string directory, string fileFormat, IList<string> topics, IList<string> compressedTypes,
            out RecordWriter writer)
        {
            writer = null;
            if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
            {
                return -1;
            }

            if (topics == null || topics.Count == 0 || compressedTypes == null || compressedTypes.Count != topics.Count)
            {
                return -2;
            }

            if (fileFormat != RecordFormat.FileFormat)
            {
                return -3;
            }

            for (int i = 0; i < topics.Count; i++)
            {
                if (Array.IndexOf(RecordFormat.TopicNames, topics[i]) < 0 ||
                    Array.IndexOf(RecordFormat.Compressions, compressedTypes[i]) < 0)
                {
                    return -4;
                }
            }

            var path = Path.Combine(directory, $"record_{DateTime.Now:yyyyMMdd_HHmmss_fff}.{RecordFormat.FileFormat}");
            var w = new RecordWriter { _connection = RecordFormat.Connect(path, SqliteOpenMode.ReadWriteCreate) };
            using (var command = w._connection.CreateCommand())
            {
                command.CommandText =
                    "CREATE TABLE topics(id INTEGER PRIMARY KEY, name TEXT NOT NULL, type TEXT NOT NULL, compression TEXT NOT NULL);" +
                    "CREATE TABLE messages(id INTEGER PRIMARY KEY, topic_id INTEGER NOT NULL, timestamp INTEGER NOT NULL, data BLOB NOT NULL);";
                command.ExecuteNonQuery();
            }

            for (int i = 0; i < topics.Count; i++)
            {
                int topic = Array.IndexOf(RecordFormat.TopicNames, topics[i]);
                using var command = w._connection.CreateCommand();
                command.CommandText = "INSERT INTO topics(name, type, compression) VALUES($name, $type, $compression); SELECT last_insert_rowid();";
                command.Parameters.AddWithValue("$name", topics[i]);
                command.Parameters.AddWithValue("$type", RecordFormat.TopicTypes[topic]);
                command.Parameters.AddWithValue("$compression", compressedTypes[i]);
                w._topics[topic] = ((long)command.ExecuteScalar(), compressedTypes[i] == RecordFormat.Gzip);
            }

            writer = w;
            return 0;
        }

        /// <summary>
        /// One message for each chosen topic whose part the frame holds.
        /// </summary>
        public void Write(SdkFrame frame)
        {
            using var transaction = _connection.BeginTransaction();
            foreach (var pair in _topics)
            {
                var part = RecordFormat.Part(frame, pair.Key, out ulong time);
                if (part == null)
                {
                    continue;
                }

                using var command = _connection.CreateCommand();
                command.Transaction = transaction;
                command.CommandText = "INSERT INTO messages(topic_id, timestamp, data) VALUES($topic, $time, $data)";
                command.Parameters.AddWithValue("$topic", pair.Value.id);
                command.Parameters.AddWithValue("$time", (long)time);
                command.Parameters.AddWithValue("$data", RecordFormat.Encode(part, pair.Value.gzip));
                command.ExecuteNonQuery();
            }

            transaction.Commit();
        }

        public void Dispose()
        {
            _connection?.Dispose();
            _connection = null;
        }
    }

    /// <summary>
    /// A record being played. Loading runs on a worker; the rest is called under SensorSdkApi.Sync.
    /// </summary>
    internal sealed class RecordReader
    {
        private volatile uint _progress;
        private volatile bool _cancelled;
        private List<SdkFrame> _frames;
        private int _index;
        private bool _playing;
        private bool _pending;

        public static List<string> ListTopics(string path)
        {
            var list = new List<string>();
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return list;
            }

            try
            {
                using var connection = RecordFormat.Connect(path, SqliteOpenMode.ReadOnly);
                using var command = connection.CreateCommand();
                command.CommandText = "SELECT name FROM topics ORDER BY id";
                using var reader = command.ExecuteReader();
                while (reader.Read())
                {
                    list.Add(reader.GetString(0));
                }
            }
            catch (SqliteException)
            {
                list.Clear();
            }

            return list;
        }

        public static int Open(string path, string mainTopic, out RecordReader reader)
        {
            reader = null;
            var topics = ListTopics(path);
            if (topics.Count == 0)
            {
                return -1;
            }

            if (!topics.Contains(mainTopic))
            {
                return -2;
            }

            var r = new RecordReader();
            Task.Run(() => r.Load(path, mainTopic));
            reader = r;
            return 0;
        }

        public void Cancel()
        {
            _cancelled = true;
        }

        /// <summary>
        /// Reads every message in time order, keeping the latest part of each topic; each time step
        /// that holds a message of the main topic becomes one frame carrying those latest parts.
        /// </summary>
        private void Load(string path, string mainTopic)
        {
            var frames = new List<SdkFrame>();
            try
            {
                using var connection = RecordFormat.Connect(path, SqliteOpenMode.ReadOnly);
                var topics = new Dictionary<long, (int topic, bool gzip, bool main)>();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT id, name, compression FROM topics";
                    using var reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        var name = reader.GetString(1);
                        topics[reader.GetInt64(0)] = (Array.IndexOf(RecordFormat.TopicNames, name),
                            reader.GetString(2) == RecordFormat.Gzip, name == mainTopic);
                    }
                }

                long total;
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT COUNT(*) FROM messages";
                    total = (long)command.ExecuteScalar();
                }

                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT topic_id, timestamp, data FROM messages ORDER BY timestamp, id";
                    using var reader = command.ExecuteReader();
                    var latest = new SdkFrame();
                    bool hasMain = false;
                    ulong stepTime = 0;
                    long done = 0;
                    while (!_cancelled && reader.Read())
                    {
                        var time = (ulong)reader.GetInt64(1);
                        if (hasMain && time != stepTime)
                        {
                            frames.Add(Snapshot(latest, stepTime));
                            hasMain = false;
                        }

                        stepTime = time;
                        if (topics.TryGetValue(reader.GetInt64(0), out var topic) && topic.topic >= 0)
                        {
                            var json = RecordFormat.Decode((byte[])reader.GetValue(2), topic.gzip);
                            RecordFormat.SetPart(latest, topic.topic, json, time);
                            hasMain |= topic.main;
                        }

                        _progress = (uint)(++done * 99 / Math.Max(total, 1));
                    }

                    if (hasMain)
                    {
                        frames.Add(Snapshot(latest, stepTime));
                    }
                }
            }
            catch (Exception)
            {
                // A record damaged part way plays the frames read before the damage.
            }

            lock (SensorSdkApi.Sync)
            {
                _frames = frames;
                _index = 0;
                _playing = frames.Count > 0;
                _pending = frames.Count > 0;
                _progress = 100;
            }
        }

        private static SdkFrame Snapshot(SdkFrame latest, ulong time)
        {
            var frame = latest.Clone();
            frame.timestamp = time;
            return frame;
        }

        /// <summary>
        /// The frame to hand on at this tick: the current one after a start or a skip, else the next
        /// one while playing. At the end the player pauses on the last frame.
        /// </summary>
        public SdkFrame Next()
        {
            if (_frames == null)
            {
                return null;
            }

            if (_pending)
            {
                _pending = false;
                return _frames[_index];
            }

            if (!_playing)
            {
                return null;
            }

            if (_index >= _frames.Count - 1)
            {
                _playing = false;
                return null;
            }

            return _frames[++_index];
        }

        public int SetPlaying(bool playing)
        {
            if (_frames == null)
            {
                return -2;
            }

            _playing = playing && _frames.Count > 0;
            return 0;
        }

        public int Skip(int count)
        {
            if (_frames == null || _frames.Count == 0)
            {
                return -2;
            }

            _index = Math.Clamp(_index + count, 0, _frames.Count - 1);
            _pending = true;
            return 0;
        }

        public SdkReaderStatus Status()
        {
            var status = new SdkReaderStatus
            {
                active = true,
                loading = _frames == null,
                progress = _progress,
                isPlaying = _playing
            };
            if (_frames != null)
            {
                status.totalFrameCount = (uint)_frames.Count;
                status.currentFrameIndex = _index;
                status.currentTimestamp = _frames.Count > 0 ? _frames[_index].timestamp : 0;
            }

            return status;
        }
    }
}
