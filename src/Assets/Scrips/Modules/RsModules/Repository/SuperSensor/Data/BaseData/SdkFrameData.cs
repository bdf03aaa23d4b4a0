using Assets.Plugins.SensorSdk.Scripts;
using UnityEngine;

namespace Assets.Scrips.Modules.RsModules.Repository.SuperSensor.Data.BaseData
{
    /// <summary>
    /// One frame as the presenters read it. Frames come from SdkFrameDataPool and go back to it
    /// once rendered, so the arrays may be longer than the lengths that say how much is filled.
    /// </summary>
    public class SdkFrameData
    {
        public Vector3 position;

        public ulong positionTimestamp;

        public bool positionValid;

        public SdkPoint[] points;

        public uint pointCloudLength;

        public bool pointCloudValid;

        public SdkPoint[] slamPoints;

        public uint slamPointCloudLength;

        public bool slamPointCloudValid;

        public uint rgbWidth;

        public uint rgbHeight;

        public ulong rgbTimestamp;

        /// <summary>
        /// RGB24, at least rgbWidth * rgbHeight * 3 bytes.
        /// </summary>
        public byte[] rgbData;

        public bool rgbValid;
    }
}
