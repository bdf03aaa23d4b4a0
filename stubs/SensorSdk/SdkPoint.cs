// Stand-in for the sensor maker's SDK and its device, written for this project: the SDK and the
// hardware behind it cannot be had. One point of a frame's cloud or of the SLAM map.
using System;

namespace Assets.Plugins.SensorSdk.Scripts
{
    /// <summary>
    /// A point with its colour. A point with no return has non-finite coordinates.
    /// </summary>
    public struct SdkPoint
    {
        public float x;
        public float y;
        public float z;
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        /// <summary>
        /// False for a point with no return (a NaN or infinite coordinate).
        /// </summary>
        public bool Valid()
        {
            return float.IsFinite(x) && float.IsFinite(y) && float.IsFinite(z);
        }
    }
}
