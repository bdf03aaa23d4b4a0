using System;
using Assets.Plugins.SensorSdk.Scripts;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor.Data.BaseData;
using UnityEngine;

namespace Assets.Scrips.Modules.RsModules.Repository.SuperSensor.Data
{
    /// <summary>
    /// Holds the newest frame from the SDK until the renderer takes it. The SDK's thread fills
    /// frames; the main thread takes them.
    /// </summary>
    public class RenderBufferData
    {
        private readonly object _lock = new object();
        private SdkFrameData _frameData;

        /// <summary>
        /// The SDK's frame callback, on the SDK's thread. The SDK's frame is valid only during the
        /// call, so it is copied into a pooled frame. A newer frame replaces one never taken.
        /// </summary>
        public void OnSdkFrame(SdkFrame frameIn)
        {
            var data = SdkFrameDataPool.Instance.Get();
            data.position = new Vector3(frameIn.positionX, frameIn.positionY, frameIn.positionZ);
            data.positionTimestamp = frameIn.positionTimestamp;
            data.positionValid = frameIn.positionValid;

            data.pointCloudValid = frameIn.pointCloudValid && frameIn.points != null;
            data.pointCloudLength = data.pointCloudValid ? frameIn.pointCloudLength : 0;
            data.points = Copy(frameIn.points, data.pointCloudLength, data.points);

            data.slamPointCloudValid = frameIn.slamPointCloudValid && frameIn.slamPoints != null;
            data.slamPointCloudLength = data.slamPointCloudValid ? frameIn.slamPointCloudLength : 0;
            data.slamPoints = Copy(frameIn.slamPoints, data.slamPointCloudLength, data.slamPoints);

            data.rgbValid = frameIn.rgbValid && frameIn.rgbData != null;
            data.rgbWidth = frameIn.rgbWidth;
            data.rgbHeight = frameIn.rgbHeight;
            data.rgbTimestamp = frameIn.rgbTimestamp;
            data.rgbData = Copy(frameIn.rgbData, data.rgbValid ? frameIn.rgbWidth * frameIn.rgbHeight * 3 : 0,
                data.rgbData);

            SdkFrameData old;
            lock (_lock)
            {
                old = _frameData;
                _frameData = data;
            }

            if (old != null)
            {
                SdkFrameDataPool.Instance.Recycle(old);
            }
        }

        /// <summary>
        /// The newest frame, once; null when nothing new came. The caller recycles it.
        /// </summary>
        public SdkFrameData GetFrameData()
        {
            lock (_lock)
            {
                var data = _frameData;
                _frameData = null;
                return data;
            }
        }

        /// <summary>
        /// Drops the frame not yet taken.
        /// </summary>
        public void Clear()
        {
            var data = GetFrameData();
            if (data != null)
            {
                SdkFrameDataPool.Instance.Recycle(data);
            }
        }

        /// <summary>
        /// Copies length items into target, reusing it when it is long enough.
        /// </summary>
        private static T[] Copy<T>(T[] source, uint length, T[] target)
        {
            if (length == 0)
            {
                return target;
            }

            if (target == null || target.Length < length)
            {
                target = new T[length];
            }

            Array.Copy(source, target, length);
            return target;
        }
    }
}
