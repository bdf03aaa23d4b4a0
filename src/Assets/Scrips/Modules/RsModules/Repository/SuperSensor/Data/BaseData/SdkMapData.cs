/*
 * Carries one sensor frame in flat, serializable fields and copies them into an SdkFrameData,
 * turning the comma-separated RGB text back into bytes. SdkFrameDataPool hands out and takes back
 * SdkFrameData objects under a lock, so threads can share them.
 */
using System;
using System.Collections.Generic;
using Assets.Libs.Core;
using Assets.Plugins.SensorSdk.Scripts;

namespace Assets.Scrips.Modules.RsModules.Repository.SuperSensor.Data.BaseData
{
    [UnityEngine.SerializeField]
    public class SdkFrameJsonData
    {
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

        public string trianglesString;

        public uint trianglesLength;

        public bool trianglesValid;

        public uint rgbWidth;

        public uint rgbHeight;

        public ulong rgbTimestamp;

        public string rgbDataString;

        public bool rgbValid;

        public uint depthWidth;

        public uint depthHeight;

        public ulong depthTimestamp;

        public string depthDataString;

        public bool depthValid;

        /// <summary>
        /// Writes into a frame the caller supplies, such as one from SdkFrameDataPool, rather than
        /// creating one.
        /// </summary>
        public void ToFrameData(SdkFrameData data)
        {
            data.position.x = positionX;
            data.position.y = positionY;
            data.position.z = positionZ;
            data.positionTimestamp = positionTimestamp;
            data.positionValid = positionValid;
            // Arrays are assigned by reference, so the frame and this object share the same point
            // arrays.
            data.points = points;
            data.slamPoints = slamPoints;
            data.slamPointCloudLength = slamPointCloudLength;
            data.slamPointCloudValid = slamPointCloudValid;
            data.pointCloudLength = pointCloudLength;
            data.pointCloudValid = pointCloudValid;
            data.rgbWidth = rgbWidth;
            data.rgbHeight = rgbHeight;
            data.rgbTimestamp = rgbTimestamp;
            // rgbDataString holds decimal byte values separated by commas, for example "12,0,255",
            // which becomes a 3-byte array; a record without RGB data gives an empty array. Each
            // item must parse to 0–255, or byte.Parse throws and the frame is left partly filled.
            var strings = string.IsNullOrEmpty(rgbDataString) ? new string[0] : rgbDataString.Split(',');
            data.rgbData = new byte[strings.Length];
            for (int i = 0; i < strings.Length; i++)
            {
                data.rgbData[i] = byte.Parse(strings[i]);
            }

            data.rgbValid = rgbValid;
        }
    }

    /// <summary>
    /// Get pops a stored frame or allocates a new one when the stack is empty. Recycle does not
    /// clear fields, so a frame from Get may still hold values from its last use.
    /// </summary>
    public class SdkFrameDataPool : Singleton<SdkFrameDataPool>
    {
        private readonly object _object = new object();
        private readonly Stack<SdkFrameData> _stack = new Stack<SdkFrameData>();

        public SdkFrameData Get()
        {
            lock (_object)
            {
                if (_stack.Count == 0)
                {
                    return new SdkFrameData();
                }

                return _stack.Pop();
            }
        }

        public void Recycle(SdkFrameData netData)
        {
            lock (_object)
            {
                // Stores at most 100 frames; a frame recycled when 100 are already stored is not
                // kept.
                if (_stack.Count < 100)
                {
                    _stack.Push(netData);
                }
            }
        }
    }
}
