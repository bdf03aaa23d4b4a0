/*
 * Shows a trail of the last slamFrameCount SLAM frames by giving each frame its own child
 * GameObject and mesh. Init builds one shared fog point material and one child per slot, named by
 * its index, placed on the PostProcessing layer with an identity local transform under the parent.
 * RenderFrame drops input when the cloud is disabled or the data is null, invalid or empty;
 * otherwise the slot at _currentFrameIndex replaces its mesh and the index advances in a ring.
 * Point-size changes update the shared material once, and disabling the SLAM cloud or switching
 * the reader clears every slot.
 */
using System.Runtime.CompilerServices;
using Assets.Libs.Core;
using Assets.Libs.Util.Event;
using Assets.Plugins.SensorSdk.Scripts;
using Assets.Scrips.Modules.RsConfig;
using Assets.Scrips.Modules.RsModules.Event;
using UnityEngine;
using UnityEngine.Rendering;

namespace Assets.Scrips.Modules.RsModules.LevelModules.HmiDebug.Presenters.HmiDebug.SensorSdk {
    public class SlamPointCloudParent {
        private Transform _parent;
        private SlamPointCloudItem[] _slamPointCloudList;
        /// <summary>
        /// Number of slots; it must be at least 1, because the frame index wraps by modulo over it.
        /// </summary>
        private uint _totalCount;
        private uint _currentFrameIndex;
        private float _pointSize = 0.05f;
        
        private ConfigGlobal _config;
        /// <summary>
        /// One material shared by all child meshes, so its settings apply to the whole trail.
        /// </summary>
        private Material _material;
        public void Init(Transform parentIn) {
            _parent = parentIn;
            
            
            
            _config = ConfigGlobal.Instance;
            _totalCount = _config.appConfig.slamFrameCount;
            _currentFrameIndex = 0;
            
            _material = new Material(Shader.Find("Custom/PointCloudFog"));
            _material.SetColor("_Tint", Color.white);
            
            
            _slamPointCloudList = new SlamPointCloudItem[_totalCount];
            for (int i = 0; i < _totalCount; i++) {
                _slamPointCloudList[i] = new SlamPointCloudItem();
                
                GameObject go = new GameObject(i.ToString()) {
                    layer = LayerMask.NameToLayer("PostProcessing"),
                };
                
                Transform t = go.transform;
                t.SetParent(_parent);
                // Zero local offset, identity rotation and unit scale make every slot draw in the
                // parent's space.
                t.localPosition = Vector3.zero;
                t.localRotation = Quaternion.identity;
                t.localScale = Vector3.one;
                
                _slamPointCloudList[i].Init(t, _material);
            }
            
            ColorTable.Init();
            
            OnPointSizeChange();
        }
        
        public void AddEvent() {
            EventDispatcher.AddEventListener(EventConst.OnPointSizeChange, OnPointSizeChange);
            EventDispatcher.AddEventListener(EventConst.UpdateSlamPointCloudEnableChange, UpdateSlamPointCloudEnableChange);
            EventDispatcher.AddEventListener(EventConst.OnReaderSwitchChange, OnReaderSwitchChange);
        }
        
        public void RemoveEvent() {
            EventDispatcher.RemoveEventListener(EventConst.OnPointSizeChange, OnPointSizeChange);
            EventDispatcher.RemoveEventListener(EventConst.UpdateSlamPointCloudEnableChange, UpdateSlamPointCloudEnableChange);
            EventDispatcher.RemoveEventListener(EventConst.OnReaderSwitchChange, OnReaderSwitchChange);
        }
        
        public void RenderFrame(ref Repository.SuperSensor.Data.BaseData.SdkFrameData dataIn) {
            
            // While disabled, incoming frames are dropped without advancing the ring.
            if (!_config.enableSlamPointCloud) {
                return;
            }
            
            if (dataIn == null) {
                return;
            }
            
            if (!dataIn.slamPointCloudValid) {
                return;
            }

            if (dataIn.slamPoints == null) {
                return;
            }

            if (dataIn.slamPointCloudLength == 0) {
                return;
            }
            
            // Only the oldest slot is rewritten: with four slots, the fifth accepted frame
            // replaces slot 0 and the other three meshes stay untouched.
            _slamPointCloudList[_currentFrameIndex].RenderFrame(ref dataIn);

            _currentFrameIndex = (_currentFrameIndex + 1) % _totalCount;
        }

        public void SetEnable(bool enable) {
            GameObject go = _parent.gameObject;
            if (enable) {
                if (!go.activeInHierarchy) {
                    go.SetActive(true);
                }
            }
            else {
                if (go.activeInHierarchy) {
                    go.SetActive(false);
                }
            }
        }

        private void OnPointSizeChange() {
            ConfigGlobal config = ConfigGlobal.Instance;
            if (!_pointSize.Equals(config.pointSize)) {
                _pointSize = config.pointSize;
                _material.SetFloat("_PointSize", _pointSize);
            }
        }

        /// <summary>
        /// Acts only when the SLAM cloud has been turned off; the ring index keeps its value.
        /// </summary>
        private void UpdateSlamPointCloudEnableChange() {
            if (_config.enableSlamPointCloud) {
                return;
            }

            for (int i = 0; i < _totalCount; i++) {
                _slamPointCloudList[i].ClearData();
            }
        }
        
        /// <summary>
        /// Clears every slot regardless of the SLAM enable flag.
        /// </summary>
        private void OnReaderSwitchChange() {
            for (int i = 0; i < _totalCount; i++) {
                _slamPointCloudList[i].ClearData();
            }
        }
    }
}
