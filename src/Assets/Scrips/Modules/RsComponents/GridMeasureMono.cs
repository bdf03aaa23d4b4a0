/*
 * Builds a flat grid of line segments in the local XZ plane and renders it with an unlit material
 * in gridColor. Start adds a mesh filter and renderer, then DrawGrid fills the mesh once, so later
 * changes to interval, length or color do not appear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scrips.Modules.RsComponents
{
    public class GridMeasureMono : MonoBehaviour
    {
        /// <summary>
        /// 网格线等距，长
        /// </summary>
        [Range(1f, 50f)]
        public float interval = 10;

        /// <summary>
        /// 网格线长度一半
        /// </summary>
        public float sideHalfLength = 600f;

        /// <summary>
        /// 网格线颜色
        /// </summary>
        public Color gridColor;

        private Mesh _gridMesh;

        void Start()
        {
            MeshFilter filter = transform.gameObject.AddComponent<MeshFilter>();
            _gridMesh = new Mesh();
            filter.mesh = _gridMesh;

            MeshRenderer renderer = transform.gameObject.AddComponent<MeshRenderer>();
            renderer.receiveShadows = false;
            var material = new Material(Shader.Find("Unlit/Color"));
            material.SetColor("_Color", gridColor);
            renderer.material = material;
            DrawGrid();
        }

        private void DrawGrid()
        {
            var vList = new List<Vector3>();
            var uvList = new List<Vector2>();
            var indexList = new List<int>();
            // Lines sit at each multiple of interval strictly inside the half length. 600 / 10
            // gives cellNum 60 and lines from ±10 up to ±590, because the loop stops before 60.
            int cellNum = (int)(sideHalfLength / interval);

            vList.Add(new Vector3(-sideHalfLength, 0, 0));
            vList.Add(new Vector3(sideHalfLength, 0, 0));
            vList.Add(new Vector3(0, 0, -sideHalfLength));
            vList.Add(new Vector3(0, 0, sideHalfLength));

            // Each step adds four segments (8 vertices), so the example gives 4 + 59 × 8 = 476
            // vertices.
            for (int i = 1; i < cellNum; i++)
            {
                float pos = i * interval;
                vList.Add(new Vector3(-sideHalfLength, 0, -pos));
                vList.Add(new Vector3(sideHalfLength, 0, -pos));
                vList.Add(new Vector3(-sideHalfLength, 0, pos));
                vList.Add(new Vector3(sideHalfLength, 0, pos));

                vList.Add(new Vector3(-pos, 0, -sideHalfLength));
                vList.Add(new Vector3(-pos, 0, sideHalfLength));
                vList.Add(new Vector3(pos, 0, -sideHalfLength));
                vList.Add(new Vector3(pos, 0, sideHalfLength));
            }

            int vertexCount = vList.Count;
            // Each consecutive vertex pair forms one segment under MeshTopology.Lines. The UVs are
            // all zero, but one is kept per vertex so the counts match.
            for (int i = 0; i < vertexCount; i += 2)
            {
                uvList.Add(Vector2.zero);
                uvList.Add(Vector2.zero);
                indexList.Add(i);
                indexList.Add(i + 1);
            }

            // Cleared before assigning so that no index refers to vertices from an earlier fill.
            _gridMesh.Clear();
            _gridMesh.subMeshCount = 1;
            _gridMesh.SetVertices(vList);
            _gridMesh.SetUVs(0, uvList);
            _gridMesh.SetIndices(indexList.ToArray(), MeshTopology.Lines, 0);
        }
    }
}
