/*
 * Builds two sets of preset camera poses in code, each a dictionary keyed by CameraView with seven
 * entries: FrontView, Top, Bottom, Left, Right, Forward and Back. CameraConfig and
 * CameraConfigUser differ in their values, and CameraConfig also tracks a window type; CameraPose
 * is the plain mutable record that both store. Entries with projection 0 fill fov and fovAxis and
 * leave size at 0, while entries with projection 1 fill size and leave both fov fields at 0. Each
 * Init fills its dictionary with Dictionary.Add, so it may run only once per instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scrips.Modules.RsConfig.CameraData
{
    /// <summary>
    /// FrontView gets its own pose here; the other six views share one set of values.
    /// </summary>
    public class CameraConfig
    {
        /// <summary>
        /// Set to CloseCamera by Init; until then it holds the enum's default value.
        /// </summary>
        public CameraWindowType curCameraWindowType;
       
        public CameraView currentCameraView; //当前的相机视角  
        
        /// <summary>
        /// Empty until Init runs, so indexing it earlier throws KeyNotFoundException.
        /// </summary>
        public Dictionary<CameraView, CameraPose> cameraPoseConfig = new Dictionary<CameraView, CameraPose>();

        /// <summary>
        /// Resets the current view and the window type, then adds all seven poses; a second call on
        /// the same instance throws ArgumentException at the first Add, because FrontView is
        /// already present.
        /// </summary>
        public void Init()
        {
            curCameraWindowType = CameraWindowType.CloseCamera;
            currentCameraView = CameraView.FrontView;

            {
                // This is the only projection-0 entry in this class; with zero rotation it faces
                // along +z from (0, 0.63, -3.27).
                var cameraPose = new CameraPose();
                cameraPose.position = new Vector3(0, 0.63f, -3.271362f);
                cameraPose.euler = new Vector3(0f, 0.00f, 0f);
                cameraPose.scale = Vector3.one;
                cameraPose.projection = 0;
                cameraPose.fovAxis = 1;
                cameraPose.fov = 45f;
                cameraPose.near = 0.3f;
                cameraPose.far = 1000f;
                cameraPoseConfig.Add(CameraView.FrontView, cameraPose);
            }

            {
                // Top and the five blocks after it set identical projection-1 values: size 4 at
                // (0, 1.7, -100), facing +z. Each block still creates its own CameraPose, so
                // editing one entry leaves the others unchanged.
                var cameraPose = new CameraPose();
                cameraPose.position = new Vector3(0.0f, 1.7f, -100.0f);
                cameraPose.euler = new Vector3(0.0f, 0.0f, 0.0f);
                cameraPose.scale = Vector3.one;
                cameraPose.projection = 1;
                cameraPose.size = 4.0f;
                cameraPose.near = 0.3f;
                cameraPose.far = 1000f;
                cameraPoseConfig.Add(CameraView.Top, cameraPose);
            }

            {
                var cameraPose = new CameraPose();
                cameraPose.position = new Vector3(0.0f, 1.7f, -100.0f);
                cameraPose.euler = new Vector3(0.0f, 0.0f, 0.0f);
                cameraPose.scale = Vector3.one;
                cameraPose.projection = 1;
                cameraPose.size = 4.0f;
                cameraPose.near = 0.3f;
                cameraPose.far = 1000f;
                cameraPoseConfig.Add(CameraView.Bottom, cameraPose);
            }

            {
                var cameraPose = new CameraPose();
                cameraPose.position = new Vector3(0.0f, 1.7f, -100.0f);
                cameraPose.euler = new Vector3(0.0f, 0.0f, 0.0f);
                cameraPose.scale = Vector3.one;
                cameraPose.projection = 1;
                cameraPose.size = 4.0f;
                cameraPose.near = 0.3f;
                cameraPose.far = 1000f;
                cameraPoseConfig.Add(CameraView.Left, cameraPose);
            }

            {
                var cameraPose = new CameraPose();
                cameraPose.position = new Vector3(0.0f, 1.7f, -100.0f);
                cameraPose.euler = new Vector3(0.0f, 0.0f, 0.0f);
                cameraPose.scale = Vector3.one;
                cameraPose.projection = 1;
                cameraPose.size = 4.0f;
                cameraPose.near = 0.3f;
                cameraPose.far = 1000f;
                cameraPoseConfig.Add(CameraView.Right, cameraPose);
            }

            {
                var cameraPose = new CameraPose();
                cameraPose.position = new Vector3(0.0f, 1.7f, -100.0f);
                cameraPose.euler = new Vector3(0.0f, 0.0f, 0.0f);
                cameraPose.scale = Vector3.one;
                cameraPose.projection = 1;
                cameraPose.size = 4.0f;
                cameraPose.near = 0.3f;
                cameraPose.far = 1000f;
                cameraPoseConfig.Add(CameraView.Forward, cameraPose);
            }

            {
                var cameraPose = new CameraPose();
                cameraPose.position = new Vector3(0.0f, 1.7f, -100.0f);
                cameraPose.euler = new Vector3(0.0f, 0.0f, 0.0f);
                cameraPose.scale = Vector3.one;
                cameraPose.projection = 1;
                cameraPose.size = 4.0f;
                cameraPose.near = 0.3f;
                cameraPose.far = 1000f;
                cameraPoseConfig.Add(CameraView.Back, cameraPose);
            }
        }
    }
    
    
    /// <summary>
    /// A second preset set built the same way but without a window-type field; FrontView and Top
    /// each have their own pose, and the remaining five views share one pose.
    /// </summary>
    public class CameraConfigUser
    {
        public CameraView currentCameraView; //当前的相机视角  
        
        public Dictionary<CameraView, CameraPose> cameraPoseConfig = new Dictionary<CameraView, CameraPose>();

        /// <summary>
        /// Only the current view is reset here; as in CameraConfig, calling Init twice throws on
        /// the duplicate FrontView key.
        /// </summary>
        public void Init()
        {
            currentCameraView = CameraView.FrontView;
         
            {
                // A positive x rotation tilts a Unity camera downward, so this pose looks along +z
                // and 16.886 degrees below the horizontal.
                var cameraPose = new CameraPose();
                cameraPose.position = new Vector3(0, 9.15f, -14.26f);
                cameraPose.euler = new Vector3(16.886f, 0f, 0f);
                cameraPose.scale = Vector3.one;
                cameraPose.projection = 0;
                cameraPose.fovAxis = 1;
                cameraPose.fov = 56f;
                cameraPose.near = 0.3f;
                cameraPose.far = 1000f;
                cameraPoseConfig.Add(CameraView.FrontView, cameraPose);
            }

            {
                // An x rotation of 90 degrees turns the camera's forward axis from +z to -y, so
                // Top looks straight down from height 20 above the point (0, 0, 30), using size 80
                // instead of a field of view.
                var cameraPose = new CameraPose();
                cameraPose.position = new Vector3(0.0f, 20f, 30.0f);
                cameraPose.euler = new Vector3(90f, 0f, 0f);
                cameraPose.scale = Vector3.one;
                cameraPose.projection = 1;
                cameraPose.size = 80.0f;
                cameraPose.near = 0.3f;
                cameraPose.far = 1000f;
                cameraPoseConfig.Add(CameraView.Top, cameraPose);
            }

            {
                // Bottom, Left, Right, Forward and Back all receive this same projection-0 pose,
                // 32.1 up and 44.2 back, tilted down 23.7 degrees with fov 56.
                var cameraPose = new CameraPose();
                cameraPose.position = new Vector3(0.0f, 32.1f, -44.2f);
                cameraPose.euler = new Vector3(23.7f, 0f, 0f);
                cameraPose.scale = Vector3.one;
                cameraPose.projection = 0;
                cameraPose.fovAxis = 1;
                cameraPose.fov = 56f;
                cameraPose.near = 0.3f;
                cameraPose.far = 1000f;
                cameraPoseConfig.Add(CameraView.Bottom, cameraPose);
            }

            {
                var cameraPose = new CameraPose();
                cameraPose.position = new Vector3(0.0f, 32.1f, -44.2f);
                cameraPose.euler = new Vector3(23.7f, 0f, 0f);
                cameraPose.scale = Vector3.one;
                cameraPose.projection = 0;
                cameraPose.fovAxis = 1;
                cameraPose.fov = 56f;
                cameraPose.near = 0.3f;
                cameraPose.far = 1000f;
                cameraPoseConfig.Add(CameraView.Left, cameraPose);
            }

            {
                var cameraPose = new CameraPose();
                cameraPose.position = new Vector3(0.0f, 32.1f, -44.2f);
                cameraPose.euler = new Vector3(23.7f, 0f, 0f);
                cameraPose.scale = Vector3.one;
                cameraPose.projection = 0;
                cameraPose.fovAxis = 1;
                cameraPose.fov = 56f;
                cameraPose.near = 0.3f;
                cameraPose.far = 1000f;
                cameraPoseConfig.Add(CameraView.Right, cameraPose);
            }

            {
                var cameraPose = new CameraPose();
                cameraPose.position = new Vector3(0.0f, 32.1f, -44.2f);
                cameraPose.euler = new Vector3(23.7f, 0f, 0f);
                cameraPose.scale = Vector3.one;
                cameraPose.projection = 0;
                cameraPose.fovAxis = 1;
                cameraPose.fov = 56f;
                cameraPose.near = 0.3f;
                cameraPose.far = 1000f;
                cameraPoseConfig.Add(CameraView.Forward, cameraPose);
            }

            {
                var cameraPose = new CameraPose();
                cameraPose.position = new Vector3(0.0f, 32.1f, -44.2f);
                cameraPose.euler = new Vector3(23.7f, 0f, 0f);
                cameraPose.scale = Vector3.one;
                cameraPose.projection = 0;
                cameraPose.fovAxis = 1;
                cameraPose.fov = 56f;
                cameraPose.near = 0.3f;
                cameraPose.far = 1000f;
                cameraPoseConfig.Add(CameraView.Back, cameraPose);
            }
        }
    }
    
    /// <summary>
    /// This is a class, not a struct: the dictionaries hold references, so code that reads a pose
    /// and changes its fields also changes the stored preset.
    /// </summary>
    public class CameraPose
    {
        public Vector3 position; //相机坐标
        public Vector3 euler; //相机角度
        public Vector3 scale; //相机缩放  
        public int projection; //相机模式
        /// <summary>
        /// Every projection-0 entry above sets this to 1; projection-1 entries leave it at 0.
        /// </summary>
        public int fovAxis; //视野轴
        public float fov; //视野
        public float size; //正交
        public float near; //近切面
        public float far; //远切面
    }
}
