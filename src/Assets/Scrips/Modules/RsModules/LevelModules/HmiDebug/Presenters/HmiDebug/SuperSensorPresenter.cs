/*
 * Drives the sensor point-cloud views from the shared render buffer once per Update. InitComponent
 * finds the point-cloud transforms under PerceptionResult/Apollo, builds the view items and starts
 * a one-second delay; OnInitialized takes the repository's RenderBufferData and LoadRecordData and
 * starts the timeout clock. After the delay, each Update takes one frame, passes it to the frame
 * cloud and the SLAM trail, announces it through UpdateSdkFrameData, and returns it to
 * SdkFrameDataPool.
 */
using System;
using System.Collections;
using Assets.Libs.Common;
using Assets.Libs.Core.Base.Presenters;
using Assets.Scrips.Modules.RsModules.LevelModules.HmiDebug.Presenters.HmiDebug.SensorSdk;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor.Data;
using UnityEngine;
using Assets.Libs.Core;
using Assets.Libs.Core.Interface;
using Assets.Libs.Util.Event;
using Assets.Scrips.Modules.RsConfig;
using Assets.Scrips.Modules.RsModules.Event;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor.Data.BaseData;

namespace Assets.Scrips.Modules.RsModules.LevelModules.HmiDebug.Presenters.HmiDebug {
    public class SuperSensorPresenter : BasePresenter, IUpdate {
        private Transform _parent;
        private SensorFramePointCloudItem _sensorFramePointCloudItem;
        private SensorSlamPointCloudItem _sensorSlamPointCloudItem;
        private SlamPointCloudParent _slamPointCloudParent;

        /// <summary>
        /// Tick count of the last frame or timeout; the timeout is measured from here.
        /// </summary>
        private int _clearTickCount;
        /// <summary>
        /// Milliseconds without a frame before the views are told to clear.
        /// </summary>
        private const int TimeOut = 1000;

        private RenderBufferData _data;
        private LoadRecordData _loadRecordData;
        private bool _isInit;
        protected override void InitComponent() {
            _isInit = false;
            
            _parent = parent.Find("PerceptionResult/Apollo");

            _sensorFramePointCloudItem = new SensorFramePointCloudItem();
            _sensorFramePointCloudItem.Init(_parent.Find("OriginalPoint/PointCloud"));
            
            _sensorSlamPointCloudItem = new SensorSlamPointCloudItem();
            _sensorSlamPointCloudItem.Init(_parent.Find("OriginalPoint/PointCloudSlam"));
            
            _slamPointCloudParent = new SlamPointCloudParent();
            _slamPointCloudParent.Init(_parent.Find("OriginalPoint/PointCloudSlamParent"));
            CoroutineManager.StartMonoCoroutine(Delay());
        }

        /// <summary>
        /// Update renders nothing until this one-second wait finishes.
        /// </summary>
        IEnumerator Delay() {
            yield return new WaitForSeconds(1f);
            _isInit = true;
        }
        protected override void OnInitialized() {
            _data = SuperSensorRepository.Instance.RenderBufferData;
            _loadRecordData = SuperSensorRepository.Instance.LoadRecordData;
            _clearTickCount = Environment.TickCount;
        }
        protected override void AddEvent() {
            _sensorFramePointCloudItem.AddEvent();
            _sensorSlamPointCloudItem.AddEvent();
            _slamPointCloudParent.AddEvent();
        }
        protected override void RemoveEvent() {
            _sensorFramePointCloudItem.RemoveEvent();
            _sensorSlamPointCloudItem.RemoveEvent();
            _slamPointCloudParent.RemoveEvent();
        }
        protected override void PreDispose() {
        }
        
        private readonly System.Diagnostics.Stopwatch _stopwatch = new System.Diagnostics.Stopwatch();

        public void Update() {
            if (!_isInit) {
                return;
            }
            
            RenderFrame();
        }

        private float _frameElapsedTime;
        
        private void RenderFrame() {
            try {
                _stopwatch.Restart();
                int currentTickCount = Environment.TickCount;
                
                SdkFrameData dataIn = _data.GetFrameData();
                // Subtracting Environment.TickCount values stays correct across its wraparound.
                // Example: a last reset at 5000 and no frame until 6001 gives 1001 > 1000, so this
                // counts as a timeout.
                bool isTimeOut = (currentTickCount - _clearTickCount) > TimeOut;
                // While ReaderSwitch is set, a gap in frames never counts as a timeout.
                if (_loadRecordData.ReaderSwitch) {
                    isTimeOut = false;
                }
                if (dataIn != null || isTimeOut) {
                    // Resetting on a timeout as well means the next timeout comes only after
                    // another full second without data.
                    _clearTickCount = currentTickCount;
                    _sensorFramePointCloudItem.RenderFrame(ref dataIn, isTimeOut);
                    _slamPointCloudParent.RenderFrame(ref dataIn);
                    // On a timeout, listeners receive a null frame with isTimeOut true; they must
                    // not keep dataIn past this call, because it goes back to the pool just below.
                    EventDispatcher.TriggerEvent(EventConst.UpdateSdkFrameData, dataIn, isTimeOut);
                }
                if (dataIn != null) {
                    SdkFrameDataPool.Instance.Recycle(dataIn);
                }
                _stopwatch.Stop();
                // Elapsed time of this pass in whole milliseconds.
                _frameElapsedTime = _stopwatch.ElapsedMilliseconds;
            }
            catch (Exception e) {
                // Exceptions are logged only in the editor; elsewhere they are swallowed and the
                // next Update tries again.
                if (CurrentPlatform.Editor) {
                    Debug.Log("HmiDebugPresenter RenderFrame  Exception :" + e.Message + " StackTrace :" + e.StackTrace);
                }
            }
        }
    }
}
