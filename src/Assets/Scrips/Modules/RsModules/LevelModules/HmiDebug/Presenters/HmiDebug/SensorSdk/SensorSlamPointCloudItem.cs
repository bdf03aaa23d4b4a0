/*
 * Draws a frame's SLAM point array as one point-topology mesh on a supplied transform, using an
 * unlit vertex-color shader. Init attaches the MeshFilter and MeshRenderer and applies the
 * configured point size; RenderFrame then replaces the mesh with the latest SLAM points whenever
 * it receives a valid frame. Unlike the frame cloud item, it checks no ConfigGlobal flag and no
 * per-point validity, and AddEvent subscribes only to point-size changes.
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
    public class SensorSlamPointCloudItem {
        private Transform _parent;
        private MeshFilter _meshFilter;
        private MeshRenderer _meshRenderer;
        private Mesh _mesh;
        private Material _material;
        
        private readonly List<Vector3> _vertices = new List<Vector3>();
        private readonly List<int> _indices = new List<int>();
        private readonly List<Color> _colorIntensity = new List<Color>();
        private readonly List<Color32> _colorsRgba = new List<Color32>();
        
        /// <summary>
        /// Last size written to the material; a configured size equal to this starting 0.05 is
        /// never written by OnPointSizeChange.
        /// </summary>
        private float _pointSize = 0.05f;
        public void Init(Transform parentIn) {
            _parent = parentIn;
            
            _meshFilter = _parent.gameObject.AddComponent<MeshFilter>();
            
            // 32-bit indices allow more than 65535 points in one mesh.
            _mesh = new Mesh {
                indexFormat = IndexFormat.UInt32
            };
            _meshFilter.mesh = _mesh;

            _meshRenderer = _parent.gameObject.AddComponent<MeshRenderer>();
            _material = new Material(Shader.Find("Unlit/VertexRender"));
            _material.SetColor("_MainColor", new Color32(230, 230, 230, 255));
            _meshRenderer.material = _material;
            
            ColorTable.Init();
            
            OnPointSizeChange();
        }
        
        public void AddEvent() {
            EventDispatcher.AddEventListener(EventConst.OnPointSizeChange, OnPointSizeChange);
        }
        
        public void RemoveEvent() {
            EventDispatcher.RemoveEventListener(EventConst.OnPointSizeChange, OnPointSizeChange);
        }

        /// <summary>
        /// A timeout clears the mesh; null, invalid or empty data returns without touching it, so
        /// the previous SLAM frame stays visible.
        /// </summary>
        public void RenderFrame(ref Repository.SuperSensor.Data.BaseData.SdkFrameData dataIn, bool isTimeOut) {
            if (isTimeOut) {
                ClearData();
                return;
            }
            // Render Frame Point
            if (dataIn == null) {
                return;
            }
            if (!dataIn.slamPointCloudValid) {
                return;
            }

            SdkPoint[] points = dataIn.slamPoints;
            if (points == null) {
                return;
            }
            // slamPointCloudLength drives the loop, so slamPoints must have at least that many
            // elements.
            uint pointCount = dataIn.slamPointCloudLength;
            if (pointCount == 0) {
                return;
            }
            ClearData();
            for (int i = 0; i < pointCount; i++) {
                ref SdkPoint point = ref points[i];
                // Every point is kept, so vertex i has index i and the lists stay the same length.
                _vertices.Add(new Vector3(point.x, -point.y, point.z));
                _indices.Add(i);
                var colorRgba = new Color32(point.r, point.g, point.b, point.a);
                _colorsRgba.Add(colorRgba);
            }
            _mesh.subMeshCount = 1;
            _mesh.SetVertices(_vertices);
            _mesh.SetIndices(_indices, MeshTopology.Points, 0);
            _mesh.SetColors(_colorsRgba);
        }

        /// <summary>
        /// Skips the work when the lists are already empty.
        /// </summary>
        private void ClearData() {
            if (_vertices.Count == 0) {
                return;
            }

            _mesh.Clear();
            _vertices.Clear();
            _indices.Clear();
            _colorIntensity.Clear();
            _colorsRgba.Clear();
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

        /// <summary>
        /// Compares against the cached size so the material is updated only when the configured
        /// value has actually changed.
        /// </summary>
        private void OnPointSizeChange() {
            ConfigGlobal config = ConfigGlobal.Instance;
            if (!_pointSize.Equals(config.pointSize)) {
                _pointSize = config.pointSize;
                _material.SetFloat("_PointSize", _pointSize);
            }
        }
    }
}
