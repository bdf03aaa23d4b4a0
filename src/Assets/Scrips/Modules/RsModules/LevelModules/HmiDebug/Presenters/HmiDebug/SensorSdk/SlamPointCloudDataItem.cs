/*
 * Holds one SLAM frame's converted vertices and RGBA colors in memory without any mesh, so
 * SlamPointCloudDataParent can keep several frames and merge them into one mesh.
 */
using System.Collections.Generic;
using Assets.Libs.Util.Event;
using Assets.Plugins.SensorSdk.Scripts;
using Assets.Scrips.Modules.RsConfig;
using UnityEngine;
using UnityEngine.Rendering;

namespace Assets.Scrips.Modules.RsModules.LevelModules.HmiDebug.Presenters.HmiDebug.SensorSdk {
    public class SlamPointCloudDataItem {
        public readonly List<Vector3> vertices = new List<Vector3>();
        public readonly List<Color32> colorsRgba = new List<Color32>();
        public void Init() {
        }
        
        /// <summary>
        /// Null, invalid or empty input leaves the previous contents in place; otherwise both lists
        /// are refilled with one entry per point, y negated, so they always match in length.
        /// </summary>
        public void RenderFrame(ref Repository.SuperSensor.Data.BaseData.SdkFrameData dataIn) {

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

            uint pointCount = dataIn.slamPointCloudLength;
            if (pointCount == 0) {
                return;
            }
            
            ClearData();
            for (int i = 0; i < pointCount; i++) {
                ref SdkPoint point = ref points[i];
                vertices.Add(new Vector3(point.x, -point.y, point.z));
                var colorRgba = new Color32(point.r, point.g, point.b, point.a);
                colorsRgba.Add(colorRgba);
            }
        }
        
        /// <summary>
        /// Public so the owner can empty every slot when the SLAM cloud is switched off.
        /// </summary>
        public void ClearData() {
            
            vertices.Clear();
            colorsRgba.Clear();
        }
    }
}
