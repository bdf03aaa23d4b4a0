/*
 * Draws one SLAM frame as a point mesh on its own transform, using a material handed in by the
 * owner. SlamPointCloudParent creates one of these per ring slot and checks its input, so
 * RenderFrame here does no null or validity checks on the frame itself.
 */
using System.Collections.Generic;
using Assets.Plugins.SensorSdk.Scripts;
using UnityEngine;
using UnityEngine.Rendering;

namespace Assets.Scrips.Modules.RsModules.LevelModules.HmiDebug.Presenters.HmiDebug.SensorSdk {
    public class SlamPointCloudItem {
        private Transform _parent;
        private MeshFilter _meshFilter;
        private MeshRenderer _meshRenderer;
        private Mesh _mesh;
        
        private readonly List<Vector3> _vertices = new List<Vector3>();
        private readonly List<int> _indices = new List<int>();
        private readonly List<Color32> _colors = new List<Color32>();
        
        public void Init(Transform parentIn, Material materialIn) {
            _parent = parentIn;
            
            _meshFilter = _parent.gameObject.AddComponent<MeshFilter>();
            
            _mesh = new Mesh {
                indexFormat = IndexFormat.UInt32,
                subMeshCount = 1,
            };
            _meshFilter.mesh = _mesh;

            _meshRenderer = _parent.gameObject.AddComponent<MeshRenderer>();
            // sharedMaterial keeps all slots on the owner's single material, so one point-size
            // change reaches every slot.
            _meshRenderer.sharedMaterial = materialIn;
        }

        public void RenderFrame(ref Repository.SuperSensor.Data.BaseData.SdkFrameData dataIn) {
            
            SdkPoint[] points = dataIn.slamPoints;
            uint pointCount = dataIn.slamPointCloudLength;

            ClearData();
            int indexCount = 0;
            for (int i = 0; i < pointCount; i++) {
                ref SdkPoint point = ref points[i];
                if (point.Valid()) {
                    _vertices.Add(new Vector3(point.x, -point.y, point.z));
                    _indices.Add(indexCount++);
                    // Alpha is forced to 255; the point's own alpha is ignored.
                    var colorRgba = new Color32(point.r, point.g, point.b, 255);
                    _colors.Add(colorRgba);
                }
            }
            // If no point is valid, the mesh stays as cleared above, so this slot shows nothing.
            if (_vertices.Count == 0) {
                return;
            }
            _mesh.SetVertices(_vertices);
            _mesh.SetIndices(_indices, MeshTopology.Points, 0);
            _mesh.SetColors(_colors);
        }
        
        /// <summary>
        /// Public so the owner can empty every slot; it does nothing when the slot already holds no
        /// points.
        /// </summary>
        public void ClearData() {
            if (_vertices.Count == 0) {
                return;
            }
            _mesh.Clear();
            _vertices.Clear();
            _indices.Clear();
            _colors.Clear();
        }
    }
}
