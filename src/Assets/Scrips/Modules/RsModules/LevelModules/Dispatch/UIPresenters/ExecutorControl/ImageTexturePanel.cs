/*
 * Shows the sensor's RGB camera frames and switches the layout between an RGB view and a
 * point-cloud view. Each frame from UpdateSdkFrameData is copied into a byte buffer and uploaded
 * to an RGB24 texture. A timeout, a reader switch change or an Enable call instead clears the
 * buffer, giving a black picture. The global windowCameraFullScreenType, toggled between 0 and 1
 * by clicking the small window, decides which image the small window and the centre image show. It
 * also decides whether the point-cloud camera renders into its render texture. A frame of a new
 * size rebuilds the texture and buffer, then reapplies those view settings so both images point at
 * the new texture.
 */
using Assets.Libs.Core;
using Assets.Libs.Core.Base.Presenters;
using Assets.Libs.Util.Event;
using Assets.Scrips.Modules.RsConfig;
using Assets.Scrips.Modules.RsModules.Event;
using Assets.Scrips.Modules.RsModules.Repository.SuperSensor.Data.BaseData;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scrips.Modules.RsModules.LevelModules.Dispatch.UIPresenters.ExecutorControl
{
    public class ImageTexturePanel : BaseUiPresenter
    {
        /// <summary>
        /// Its render target is set only in full-screen type 1 and cleared in type 0.
        /// </summary>
        private Camera _pointCloudCamera;
        private RawImage _rawImage;

        private GameObject _bg;

        //窗口摄像头播放画面
        private RawImage _rawImageWindowRgb;
        //窗口摄像头 按钮 用于切换 点云和rgb的显示
        private Button _btnWindowRgb;

        #region 画布 RGB

        /// <summary>
        /// Size of the current RGB texture; a frame of any other size triggers a rebuild.
        /// </summary>
        private int _texWidthRgb;
        private int _texHeightRgb;
        private Texture2D _texture2DRgb;
        /// <summary>
        /// Row-major RGB24 pixels, 3 bytes each, matching what LoadRawTextureData expects for the
        /// texture; its length is kept in _dataLengthRgb.
        /// </summary>
        private byte[] _dataRgb;
        private int _dataLengthRgb;


        /// <summary>
        /// 点云的纹理
        /// </summary>
        private RenderTexture _pointCloudTex;

        #endregion

        protected override void InitComponent()
        {
            _bg = parent.Find("Bg").gameObject;
            _rawImage = parent.Find("Center/RawImage").GetComponent<RawImage>();
            RawImage renderTextureImage = parent.Find("TopRight/RenderTextureImage").GetComponent<RawImage>();
            // The render texture comes from the image already set in the scene; the as cast yields
            // null if that texture is not a RenderTexture.
            _pointCloudTex = renderTextureImage.texture as RenderTexture;

            _rawImageWindowRgb = parent.Find("TopRight/WindowParent/RawImageRgb").GetComponent<RawImage>();
            // The small window's image and button share one object, so clicking the picture
            // toggles the view mode.
            _btnWindowRgb = parent.Find("TopRight/WindowParent/RawImageRgb").GetComponent<Button>();

            Transform mainCamera = GameObject.Find("MainCamera").transform;
            // The point-cloud camera is looked up under the scene object named MainCamera, at
            // MainCamera/PointCloudCamera.
            _pointCloudCamera = mainCamera.Find("MainCamera/PointCloudCamera").GetComponent<Camera>();
        }

        protected override void OnInitialized()
        {
            // Starting size; the first frame of another size replaces this texture.
            _texWidthRgb = 1920;
            _texHeightRgb = 1080;
            _texture2DRgb = new Texture2D(_texWidthRgb, _texHeightRgb, TextureFormat.RGB24, false)
            {
                wrapMode = TextureWrapMode.Clamp,
                filterMode = FilterMode.Bilinear
            };

            _rawImage.texture = _texture2DRgb;
            // Example: 1920 × 1080 × 3 gives a 6,220,800-byte buffer.
            _dataLengthRgb = _texWidthRgb * _texHeightRgb * 3;
            _dataRgb = new byte[_dataLengthRgb];
        }

        protected override void AddEvent()
        {
            EventDispatcher.AddEventListener<SdkFrameData, bool>(EventConst.UpdateSdkFrameData, UpdatesSdkRgbFrameData);
            EventDispatcher.AddEventListener(EventConst.UpdateWindowRgbCameraEnableChange, UpdateWindowRgbCameraShow);
            EventDispatcher.AddEventListener(EventConst.UpdateWindowRgbCameraClickChange, UpdateWindowRgbCameraShow);
            EventDispatcher.AddEventListener(EventConst.OnReaderSwitchChange,OnReaderSwitchChange);
        }

        protected override void RemoveEvent()
        {
            EventDispatcher.RemoveEventListener<SdkFrameData, bool>(EventConst.UpdateSdkFrameData, UpdatesSdkRgbFrameData);
            EventDispatcher.RemoveEventListener(EventConst.UpdateWindowRgbCameraEnableChange, UpdateWindowRgbCameraShow);
            EventDispatcher.RemoveEventListener(EventConst.UpdateWindowRgbCameraClickChange, UpdateWindowRgbCameraShow);
            EventDispatcher.RemoveEventListener(EventConst.OnReaderSwitchChange, OnReaderSwitchChange);
        }

        protected override void AddListener()
        {
            _btnWindowRgb.onClick.AddListener(OnBtnWindowRgbClick);
        }

        protected override void RemoveListener()
        {
            _btnWindowRgb.onClick.RemoveListener(OnBtnWindowRgbClick);
        }

        protected override void PreDispose()
        {
        }

        public override void Enable()
        {
            base.Enable();
            // Reapplies the view mode, then shows a black frame until fresh data arrives.
            InitValue();
        }

        private void InitValue()
        {
            UpdateWindowRgbCameraShow();
            UpdatesSdkRgbFrameData(null, true);
        }

        /// <summary>
        /// On timeout the frame argument is ignored, and the buffer is zeroed and uploaded.
        /// Otherwise a valid frame with data is copied in, after rebuilding texture and buffer when
        /// its size differs. A frame that is null, invalid or has no data re-uploads the previous
        /// buffer unchanged.
        /// </summary>
        private void UpdatesSdkRgbFrameData(SdkFrameData dataIn, bool isTimeOut)
        {
            if (isTimeOut)
            {
                ResetData();
                if (_texture2DRgb != null && _dataRgb != null)
                {
                    _texture2DRgb.LoadRawTextureData(_dataRgb);
                    _texture2DRgb.Apply();
                }

                return;
            }

            if (dataIn != null)
            {
                if (dataIn.rgbValid)
                {
                    if (dataIn.rgbData != null)
                    {
                        var w = dataIn.rgbWidth;
                        var h = dataIn.rgbHeight;

                        // A null texture also forces a rebuild to the frame's size.
                        if (_texture2DRgb == null || _texWidthRgb != w || _texHeightRgb != h)
                        {
                            //宽高不匹配
                            _texWidthRgb = (int)w;
                            _texHeightRgb = (int)h;
                            // The old texture is destroyed here; UpdateWindowRgbCameraShow below
                            // re-points the images at the replacement.
                            Object.Destroy(_texture2DRgb);
                            _texture2DRgb = new Texture2D(_texWidthRgb, _texHeightRgb, TextureFormat.RGB24, false)
                            {
                                wrapMode = TextureWrapMode.Clamp,
                                filterMode = FilterMode.Bilinear
                            };

                            UpdateWindowRgbCameraShow();
                            // Example: a 1280 × 720 frame gives 1280 × 720 × 3 = 2,764,800 bytes.
                            _dataLengthRgb = _texWidthRgb * _texHeightRgb * 3;
                            _dataRgb = new byte[_dataLengthRgb];
                        }

                        // Copies exactly width × height × 3 bytes, so rgbData must hold at least
                        // that many or Array.Copy throws.
                        System.Array.Copy(dataIn.rgbData, 0, _dataRgb, 0, _dataLengthRgb);
                    }
                }
            }

            if (_texture2DRgb != null && _dataRgb != null)
            {
                // The upload to the GPU happens on every call, so each frame event refreshes the
                // picture.
                _texture2DRgb.LoadRawTextureData(_dataRgb);
                _texture2DRgb.Apply();
            }
        }
        private void ResetData()
        {
            if (_dataRgb == null)
            {
                return;
            }

            // All-zero RGB24 data displays as black.
            System.Array.Clear(_dataRgb, 0, _dataRgb.Length);
        }


        #region 窗口摄像头显示

        private void OnBtnWindowRgbClick()
        {
            ConfigGlobal config = Singleton<ConfigGlobal>.Instance;
            // Switches 0 to 1 and any other value to 0; the event then reapplies the view settings
            // in every listener, this panel included.
            config.windowCameraFullScreenType = config.windowCameraFullScreenType == 0 ? 1 : 0;
            EventDispatcher.TriggerEvent(EventConst.UpdateWindowRgbCameraClickChange);
        }

        /// <summary>
        /// 应用窗口摄像机的相关设置
        /// </summary>
        private void UpdateWindowRgbCameraShow()
        {
            // Reads the enable flag and mode from the global config each time, so it reflects the
            // latest toggle.
            ConfigGlobal config = Singleton<ConfigGlobal>.Instance;
            var enable = config.enableSensorRgbCamera;
            _rawImageWindowRgb.gameObject.SetActive(config.enableSensorRgbCamera);
            if (enable)
            {
                var fullScreenType = config.windowCameraFullScreenType;
                if (fullScreenType == 1)
                {
                    // In type 1 the small window shows the point cloud while the centre image
                    // shows RGB.
                    _rawImageWindowRgb.texture = _pointCloudTex;
                }
                else
                {
                    _rawImageWindowRgb.texture = _texture2DRgb;
                }

                Transform transform = _rawImageWindowRgb.transform;
                //颜色的上下
                var scaleVal = fullScreenType == 0 ? -1 : 1;
                transform.localScale = new Vector3(1, scaleVal, 1);

                // The window's parent sits at y -250.4 in type 0 and at y 23.04 otherwise, with x
                // fixed at -4.
                var anchoredPositionY = fullScreenType == 0 ? -250.4f : 23.04f;
                ((RectTransform)transform.parent).anchoredPosition3D = new Vector3(-4, anchoredPositionY, 0); 
            }
            else
            {
                // A disabled window keeps no texture reference.
                _rawImageWindowRgb.texture = null;
            }

            // Runs whether or not the small window is enabled, so the centre view always follows
            // the mode.
            Update3dCameraView();
        }

        private void Update3dCameraView()
        {
            ConfigGlobal config = Singleton<ConfigGlobal>.Instance;
            // Values other than 0 and 1 leave the centre view as it was.
            switch (config.windowCameraFullScreenType)
            {
                case 0:
                    _bg.SetActive(false);
                    _rawImage.gameObject.SetActive(false);
                    _rawImage.texture = null;
                    // Detaching the target leaves the point-cloud camera without the render
                    // texture in type 0.
                    _pointCloudCamera.targetTexture = null;
                    break;

                case 1:

                    _bg.SetActive(true);
                    // The centre image shows RGB while the camera renders the point cloud into the
                    // small window's texture.
                    _rawImage.texture = _texture2DRgb;
                    _rawImage.gameObject.SetActive(true);
                    _pointCloudCamera.targetTexture = _pointCloudTex;
                    break;
            }
        }

        #endregion

        private void OnReaderSwitchChange()
        {
            // Switching the reader clears the picture to black until new frames arrive.
            UpdatesSdkRgbFrameData(null, true);
        }
    }
}
