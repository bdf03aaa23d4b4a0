// Stand-in for the sensor maker's SDK and its device, written for this project: the SDK and the
// hardware behind it cannot be had. The data the SDK hands to its callers.
using System.Collections.Generic;

namespace Assets.Plugins.SensorSdk.Scripts
{
    /// <summary>
    /// One frame handed to the frame callback. It and its arrays belong to the SDK and are valid
    /// only during the callback: a caller copies what it keeps. Parts that the show config leaves
    /// out, or that the frame does not hold, have their valid flag false.
    /// </summary>
    public class SdkFrame
    {
        /// <summary>Frame time in ns; also the time of the point clouds.</summary>
        public ulong timestamp;

        public float positionX;
        public float positionY;
        public float positionZ;
        public ulong positionTimestamp;
        public bool positionValid;

        public SdkPoint[] points;
        public uint pointCloudLength;
        public bool pointCloudValid;

        public SdkPoint[] slamPoints;
        public uint slamPointCloudLength;
        public bool slamPointCloudValid;

        /// <summary>RGB24, rgbWidth * rgbHeight * 3 bytes.</summary>
        public uint rgbWidth;
        public uint rgbHeight;
        public ulong rgbTimestamp;
        public byte[] rgbData;
        public bool rgbValid;

        internal SdkFrame Clone()
        {
            return (SdkFrame)MemberwiseClone();
        }
    }

    /// <summary>
    /// A topic the recorder can write: its name, its message type and its compression choices.
    /// </summary>
    public class SdkTopicConfig
    {
        public string topic;
        public string type;
        public List<string> compressedTypes;
    }

    /// <summary>
    /// The player's state. active: a reader is open; loading: it is still reading its file.
    /// </summary>
    public struct SdkReaderStatus
    {
        public bool active;
        public bool loading;
        public uint progress;
        public uint totalFrameCount;
        public int currentFrameIndex;
        public ulong currentTimestamp;
        public bool isPlaying;
    }
}
