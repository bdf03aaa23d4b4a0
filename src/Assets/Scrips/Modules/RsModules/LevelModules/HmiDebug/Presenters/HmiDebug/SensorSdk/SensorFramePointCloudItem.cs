/*
 * Draws the live sensor frame's point array as one point-topology mesh on a supplied transform.
 * Init adds a MeshFilter and MeshRenderer to that transform's GameObject, creates a 32-bit-index
 * mesh with a disk point shader, and pushes the configured point size to the material. The owner
 * calls RenderFrame once per frame; it rebuilds reusable vertex, index and color lists from the
 * valid points and uploads them. Timeouts, reader-switch events and turning the frame cloud off in
 * ConfigGlobal empty the mesh, and AddEvent and RemoveEvent must be called as a pair.
 */
using System.Collections.Generic;
using Assets.Libs.Core;
using Assets.Libs.Util.Event;
using Assets.Plugins.SensorSdk.Scripts;
using Assets.Scrips.Modules.RsConfig;
using Assets.Scrips.Modules.RsModules.Event;
using UnityEngine;
using UnityEngine.Rendering;

namespace Assets.Scrips.Modules.RsModules.LevelModules.HmiDebug.Presenters.HmiDebug.SensorSdk {
    public class SensorFramePointCloudItem {
        private Transform _parent;
        private MeshFilter _meshFilter;
        private MeshRenderer _meshRenderer;
        private Mesh _mesh;
        private Material _material;
        
        /// <summary>
        /// Reused every frame: ClearData empties these lists instead of allocating new ones.
        /// </summary>
        private readonly List<Vector3> _vertices = new List<Vector3>();
        private readonly List<int> _indices = new List<int>();
        private readonly List<Color> _colorsIntensity = new List<Color>();
        private readonly List<Color32> _colorsRgba = new List<Color32>();
        
        /// <summary>
        /// Last size written to the material. It starts at 0.05, so if the configured size is also
        /// exactly 0.05, OnPointSizeChange writes nothing and the shader keeps its own value.
        /// </summary>
        private float _pointSize = 0.05f;
        
        private ConfigGlobal _config;
        public void Init(Transform parentIn) {
            
            _parent = parentIn;
            
            _config = ConfigGlobal.Instance;

            _meshFilter = _parent.gameObject.AddComponent<MeshFilter>();

            // 32-bit indices lift Unity's default 16-bit cap of 65535 vertices per mesh, which a
            // dense frame can exceed.
            _mesh = new Mesh {
                indexFormat = IndexFormat.UInt32
            };
            _meshFilter.mesh = _mesh;

            _meshRenderer = _parent.gameObject.AddComponent<MeshRenderer>();
            _material = new Material(Shader.Find("Point Cloud/Disk"));
            
            _material.SetColor("_Tint", new Color32(230, 230, 230, 255));
            _meshRenderer.material = _material;
            

            ColorTable.Init();
            
            OnPointSizeChange();
        }
        
        public void AddEvent() {
            EventDispatcher.AddEventListener(EventConst.OnPointSizeChange, OnPointSizeChange);
            EventDispatcher.AddEventListener(EventConst.UpdateFramePointCloudEnableChange, UpdateFramePointCloudEnableChange);
            EventDispatcher.AddEventListener(EventConst.OnReaderSwitchChange, OnReaderSwitchChange);
        }
        
        public void RemoveEvent() {
            EventDispatcher.RemoveEventListener(EventConst.OnPointSizeChange, OnPointSizeChange);
            EventDispatcher.RemoveEventListener(EventConst.UpdateFramePointCloudEnableChange, UpdateFramePointCloudEnableChange);
            EventDispatcher.RemoveEventListener(EventConst.OnReaderSwitchChange, OnReaderSwitchChange);
        }
        
        /// <summary>
        /// A timeout clears the mesh even when the frame cloud is disabled; every other early
        /// return keeps the last drawn frame on screen.
        /// </summary>
        public void RenderFrame(ref Repository.SuperSensor.Data.BaseData.SdkFrameData dataIn, bool isTimeOut) {
            if (isTimeOut) {
                ClearData();
                return;
            }

            if (!_config.enableFramePointCloud) {
                return;
            }
            // Render Frame Point
            if (dataIn == null) {
                return;
            }
            if (!dataIn.pointCloudValid) {
                return;
            }

            SdkPoint[] points = dataIn.points;
            if (points == null) {
                return;
            }
            // The loop trusts pointCloudLength, not points.Length, so the array must hold at least
            // that many entries.
            uint pointCount = dataIn.pointCloudLength;
            if (pointCount == 0) {
                return;
            }
            ClearData();
            int indexCount = 0;
            for (int i = 0; i < pointCount; i++) {
                ref SdkPoint point = ref points[i];
                if (!point.Valid()) {
                    continue;
                }

                // Y is negated when a point is moved into the mesh.
                _vertices.Add(new Vector3(point.x, -point.y, point.z));
                // A separate counter keeps the indices dense when points are skipped: for points
                // A, invalid B, C the mesh gets vertices A and C with indices 0 and 1.
                _indices.Add(indexCount++);
                var colorRgba = new Color32(point.r, point.g, point.b, point.a);
                _colorsRgba.Add(colorRgba);
            }
            _mesh.subMeshCount = 1;
            _mesh.SetVertices(_vertices);
            _mesh.SetIndices(_indices, MeshTopology.Points, 0);
            _mesh.SetColors(_colorsRgba);
        }

        /// <summary>
        /// Returns early when nothing was drawn, so an already empty mesh is not cleared again.
        /// </summary>
        private void ClearData() {
            if (_vertices.Count == 0) {
                return;
            }

            _mesh.Clear();
            _vertices.Clear();
            _indices.Clear();
            _colorsIntensity.Clear();
            _colorsRgba.Clear();
        }

        /// <summary>
        /// SetActive is called only when the hierarchy state differs from the request.
        /// </summary>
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
        /// Clears only on switching off; switching back on waits for the next RenderFrame to draw.
        /// </summary>
        private void UpdateFramePointCloudEnableChange() {
            if (_config.enableFramePointCloud) {
                return;
            }
            ClearData();
        }
        
        private void OnReaderSwitchChange()
        {
            ClearData();
        }
    }
}
