/*
 * Keeps the last slamFrameCount SLAM frames in a ring of SlamPointCloudDataItem buffers and draws
 * them all as one merged point mesh. Init reads the slot count from the app config, creates the
 * mesh, material and buffers, and sets the point size. Each accepted RenderFrame overwrites the
 * slot at _currentFrameIndex, advances the index and rebuilds the whole mesh through UpdateMesh.
 * Switching the SLAM cloud off in ConfigGlobal empties every slot and the mesh.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Libs.Core;
using Assets.Libs.Util.Event;
using Assets.Plugins.SensorSdk.Scripts;
using Assets.Scrips.Modules.RsConfig;
using Assets.Scrips.Modules.RsModules.Event;
using UnityEngine;
using UnityEngine.Rendering;

namespace Assets.Scrips.Modules.RsModules.LevelModules.HmiDebug.Presenters.HmiDebug.SensorSdk {
    public class SlamPointCloudDataParent {
        
        private Transform _parent;
        private MeshFilter _meshFilter;
        private MeshRenderer _meshRenderer;
        private Mesh _mesh;
        private Material _material;
        private readonly List<int> _indices = new List<int>();
        private SlamPointCloudDataItem[] _slamPointCloudList;
        /// <summary>
        /// Slot count from appConfig.slamFrameCount; it must be at least 1, because RenderFrame
        /// takes the index modulo this value.
        /// </summary>
        private uint _totalCount;
        /// <summary>
        /// Slot that the next accepted frame overwrites.
        /// </summary>
        private uint _currentFrameIndex;
        private float _pointSize = 0.05f;
        
        private ConfigGlobal _config;
        public void Init(Transform parentIn) {
            
            _parent = parentIn;

            _config = ConfigGlobal.Instance;
            _totalCount = _config.appConfig.slamFrameCount;
            _currentFrameIndex = 0;
            
            _meshFilter = _parent.gameObject.AddComponent<MeshFilter>();
            _mesh = new Mesh {
                indexFormat = IndexFormat.UInt32,
                subMeshCount = 1,
            };
            _meshFilter.mesh = _mesh;

            _meshRenderer = _parent.gameObject.AddComponent<MeshRenderer>();
            
            _material = new Material(Shader.Find("Unlit/VertexRender"));
            _material.SetColor("_MainColor", Color.white);
            _meshRenderer.material = _material;

            
            _slamPointCloudList = new SlamPointCloudDataItem[_totalCount];
            for (int i = 0; i < _totalCount; i++) {
                _slamPointCloudList[i] = new SlamPointCloudDataItem();
                _slamPointCloudList[i].Init();
            }
            
            ColorTable.Init();
            
            OnPointSizeChange();
        }
        
        public void AddEvent() {
            EventDispatcher.AddEventListener(EventConst.OnPointSizeChange, OnPointSizeChange);
            EventDispatcher.AddEventListener(EventConst.UpdateSlamPointCloudEnableChange, UpdateSlamPointCloudEnableChange);
        }
        
        public void RemoveEvent() {
            EventDispatcher.RemoveEventListener(EventConst.OnPointSizeChange, OnPointSizeChange);
            EventDispatcher.RemoveEventListener(EventConst.UpdateSlamPointCloudEnableChange, UpdateSlamPointCloudEnableChange);
        }
        
        public void RenderFrame(ref Repository.SuperSensor.Data.BaseData.SdkFrameData dataIn) {
            
            // While disabled, frames are dropped and the ring does not advance.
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
            
            // With three slots, frames go to slots 0, 1, 2, 0, 1 and so on, so the fourth frame
            // replaces the first.
            _slamPointCloudList[_currentFrameIndex].RenderFrame(ref dataIn);

            _currentFrameIndex = (_currentFrameIndex + 1) % _totalCount;
            
            UpdateMesh();
        }
        
        /// <summary>
        /// Merges slots in array order, not arrival order: slot 0 first, then every non-empty later
        /// slot. With slot 0 holding 2 points, slot 1 empty and slot 2 holding 3, the mesh gets 5
        /// vertices with indices 0 to 4. Concat is lazy, so the ToList calls below build the
        /// combined lists just before upload.
        /// </summary>
        private void UpdateMesh() {

            IEnumerable<Vector3> vertices = _slamPointCloudList[0].vertices;
            IEnumerable<Color32> colorsRgba = _slamPointCloudList[0].colorsRgba;

            _indices.Clear();
            // Starts at -1 because each add pre-increments, giving indices from 0.
            int index = -1;
            for (int j = 0; j < _slamPointCloudList[0].vertices.Count; j++) {
                _indices.Add(++index);
            }
            for (int i = 1; i < _slamPointCloudList.Length; i++) {
                SlamPointCloudDataItem item = _slamPointCloudList[i];
                if (item.vertices.Count == 0) {
                    continue;
                }
                vertices = vertices.Concat(item.vertices);
                colorsRgba = colorsRgba.Concat(item.colorsRgba);
                
                for (int j = 0; j < item.vertices.Count; j++) {
                    _indices.Add(++index);
                }
            }
            
            // Clearing first stops the old indices from pointing past a shorter new vertex list.
            _mesh.Clear();
            
            _mesh.SetVertices(vertices.ToList());
            _mesh.SetColors(colorsRgba.ToList());
            _mesh.SetIndices(_indices, MeshTopology.Points, 0);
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
        /// Runs on any enable change but acts only when the cloud is now off; the ring index is not
        /// reset, so later frames continue from the current slot.
        /// </summary>
        private void UpdateSlamPointCloudEnableChange() {
            if (_config.enableSlamPointCloud) {
                return;
            }

            for (int i = 0; i < _totalCount; i++) {
                _slamPointCloudList[i].ClearData();
            }
            _mesh.Clear();
        }
    }
}
