/*
 * Keeps application-wide settings in one singleton and fills them in stages. Init first puts every
 * flag, the point size, the application ID and fresh AppConfig, CameraConfig and CameraConfigUser
 * objects back to built-in defaults. It then yields two loaders in turn, one reading
 * AppConfig.json and one reading IntensityColorMap.txt from the streaming-assets path into
 * ColorTable, and finally restores the saved application ID from PlayerPrefs. Init is an iterator,
 * so none of it runs until a coroutine runner steps it.
 */
using System;
using System.Collections;
using System.IO;
using Assets.Libs.Common;
using Assets.Libs.Core;
using Assets.Scrips.Modules.RsConfig.CameraData;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace Assets.Scrips.Modules.RsConfig
{
    /// <summary>
    /// 配置全局类
    /// </summary>
    public class ConfigGlobal : Singleton<ConfigGlobal>, IDisposable
    {
        /// <summary>
        /// 是否初始化sdk
        /// </summary>
        public bool sdkInit;

        /// <summary>
        /// 点云默认大小
        /// </summary>
        public const float PointSizeDefault = 0.005f;
        /// <summary>
        /// 是否启动Pos
        /// </summary>
        public bool enablePos;
        /// <summary>
        /// 是否显示frame点云
        /// </summary>
        public bool enableFramePointCloud;
        /// <summary>
        /// 是否显示slam点云
        /// </summary>
        public bool enableSlamPointCloud;
        /// <summary>
        /// 是否启动三角面
        /// </summary>
        public bool enableTriangle;
        /// <summary>
        /// 是否视角相机
        /// </summary>
        public bool enableSensorRgbCamera;
        /// <summary>
        /// 是否启动深度sensor 视角
        /// </summary>
        public bool enableSensorDepthCamera;
        /// <summary>
        /// Camera修改窗口配置 0：单视窗修改、其他：全屏修改  
        /// </summary>
        public int windowCameraFullScreenType = 0;

        /// <summary>
        /// App 配置
        /// </summary>
        public AppConfig appConfig;
        
        /// <summary>
        /// 相机设置  
        /// </summary>
        public CameraConfig CameraConfig { get; set; }
        
        ///<summary> 
        ///用户相机设置  
        ///</summary>
        public CameraConfigUser CameraConfigUser { get; set; }

        /// <summary>
        /// 点大小
        /// </summary>
        public float pointSize;

        /// <summary>
        /// Each get and set of ColorFlip takes this lock, so reads and writes through the property
        /// never overlap.
        /// </summary>
        private readonly object _colorFlipLock = new object();
        private bool _colorFlip;

        /// <summary>
        /// 翻转方向， 用于 点云 顶点输出，
        /// 与相机的 左右 镜像 相互作用
        /// </summary>
        public bool ColorFlip
        {
            get
            {
                lock (_colorFlipLock)
                {
                    return _colorFlip;
                }
            }
            set
            {
                lock (_colorFlipLock)
                {
                    _colorFlip = value;
                }
            }
        }

        /// <summary>
        /// EDL
        /// </summary>
        public bool edlEnable = false;
        /// <summary>
        /// 应用ID
        /// </summary>
        public int AppId { get; private set; } = 0;

        /// <summary>
        /// 初始化
        /// </summary>
        public IEnumerator Init()
        {
            // 灵异，加载 相机的 默认配置
            {
                // Defaults are set before any file is read, so every field already has a value if
                // a later load fails.
                this.sdkInit = false;
                this.enablePos = true;
                this.enableFramePointCloud = true;
                this.enableSlamPointCloud = false;
                this.enableTriangle = false;
                this.enableSensorRgbCamera = false;
                this.enableSensorDepthCamera = false;
                this.windowCameraFullScreenType = 0;

                // GetAppConfig replaces this default object only when deserialization yields a
                // non-null result.
                this.appConfig = new AppConfig();
                this.appConfig.Init();

                // Reset here and read back by GetConfigByPlayerPref, which uses this 0 as its
                // fallback when no AppId has been saved.
                AppId = 0;

                // New objects are made on each run, because both Init methods add their poses with
                // Dictionary.Add and would throw if run again on the same instance.
                this.CameraConfig = new CameraConfig();
                this.CameraConfig.Init();
                
                CameraConfigUser = new CameraConfigUser();
                CameraConfigUser.Init();

                this.pointSize = ConfigGlobal.PointSizeDefault;
                this._colorFlip = false;
                this.edlEnable = false;
            }

            {
                //初始化服务器配置
                yield return CoroutineManager.StartMonoCoroutine(GetAppConfigEnum());

                // 色表的
                yield return CoroutineManager.StartMonoCoroutine(GetPointCloudColorConfigEnum());

                // Runs after both loads and after the reset above, so a saved AppId wins over 0.
                GetConfigByPlayerPref();
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// 协程读取AppConfig
        /// </summary>
        /// <returns></returns>
        IEnumerator GetAppConfigEnum()
        {
            // The request is disposed after GetAppConfig returns; since that method catches every
            // exception, the Dispose call is always reached.
            string strConfigPath = Path.Combine(PathManager.Instance.GetStreamingAssetsPath(), "AppConfig.json");
            UnityWebRequest request = UnityWebRequest.Get(strConfigPath);
            yield return request.SendWebRequest();
            this.GetAppConfig(request);
            request.Dispose();
        }
        /// <summary>
        /// 读取AppConfig
        /// </summary>
        /// <param name="request"></param>
        void GetAppConfig(UnityWebRequest request)
        {
            // The inner catch covers text that is not valid AppConfig JSON, and the outer one
            // covers any other failure while reading the response; both only log, leaving the
            // default appConfig in place.
            try
            {
                while (!request.isDone) ;
                string configText = request.downloadHandler.text;
                AppConfig readConfig = null;
                {
                    try
                    {
                        readConfig = JsonConvert.DeserializeObject<AppConfig>(configText);
                    }
                    catch (Exception e)
                    {
                        Debug.Log("GetAppConfig:" + e.Message);
                    }
                }
                // The JSON text "null" deserializes to null, which also keeps the default.
                if (readConfig != null)
                    this.appConfig = readConfig;
            }
            catch (Exception e)
            {
                Debug.Log("GetAppConfig Exception:" + e.Message);
            }
        }

        /// <summary>
        /// 协程读取PointCloudColorConfig
        /// </summary>
        /// <returns></returns>
        IEnumerator GetPointCloudColorConfigEnum()
        {
            // Same fetch, parse and dispose pattern as GetAppConfigEnum.
            string strConfigPath = Path.Combine(PathManager.Instance.GetStreamingAssetsPath(), "IntensityColorMap.txt");
            UnityWebRequest request = UnityWebRequest.Get(strConfigPath);
            yield return request.SendWebRequest();
            this.GetPointCloudColorConfig(request);
            request.Dispose();
        }
        /// <summary>
        /// 读取PointCloudColorConfig
        /// </summary>
        /// <param name="request"></param>
        void GetPointCloudColorConfig(UnityWebRequest request)
        {
            try
            {
                while (!request.isDone) ;
                string configText = request.downloadHandler.text;
                // A new 256-entry array replaces the table before any check, so a short file, an
                // empty line or a line that fails to parse leaves that slot at the default Color
                // (0, 0, 0, 0), not at an earlier value.
                ColorTable.intensityColors = new Color[256];
                // Splitting on '\n' keeps a trailing '\r' on CRLF lines, which the Trim below
                // removes; a final newline adds one empty element after the last line.
                string[] lines = configText.Split('\n');
                // With fewer than 256 elements nothing is parsed; elements past index 255 are
                // ignored.
                if (lines.Length < 256)
                {
                    Debug.Log("GetPointCloudColorConfig: lines.Length < 256");
                    return;
                }

                for (int lineIndex = 0; lineIndex < 256; lineIndex++)
                {
                    string line = lines[lineIndex];
                    // Whitespace-only lines pass this check but trim to empty, yield no tokens and
                    // fail the parse below.
                    if (!string.IsNullOrEmpty(line))
                    {
                        // 先去空格做处理
                        line = line.Trim();

                        // off picks the component being filled (0 red, 1 green, 2 blue), and
                        // isFindSpace makes a run of spaces count as one separator. Only the first
                        // two separators advance off; later spaces are skipped, and any further
                        // characters join the blue token. Example: "0.5  0.25 1" gives "0.5",
                        // "0.25" and "1".
                        int off = 0;
                        bool isFindSpace = false;
                        string strR = string.Empty;
                        string strG = string.Empty;
                        string strB = string.Empty;
                        foreach (var singleChar in line)
                        {
                            if (singleChar == ' ')
                            {
                                if (!isFindSpace)
                                {
                                    isFindSpace = true;
                                    switch (off)
                                    {
                                        case 0:
                                            off = 1;
                                            break;

                                        case 1:
                                            off = 2;
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                isFindSpace = false;
                                switch (off)
                                {
                                    case 0:
                                        strR += singleChar.ToString();
                                        break;
                                    case 1:
                                        strG += singleChar.ToString();
                                        break;
                                    case 2:
                                        strB += singleChar.ToString();
                                        break;
                                }
                            }
                        }
                        // The colour is stored only when all three tokens parse; the values go
                        // into Color unscaled, with alpha 1.
                        if (float.TryParse(strR, out float tempR))
                        {
                            if (float.TryParse(strG, out float tempG))
                            {
                                if (float.TryParse(strB, out float tempB))
                                {
                                    ColorTable.intensityColors[lineIndex] = new Color(tempR, tempG, tempB, 1.0f);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log("GetPointCloudColorConfig Exception:" + e.Message);
            }
        }

        /// <summary>
        /// 初始化Config配置
        /// </summary>
        void GetConfigByPlayerPref()
        {
            // Keeps the current value when the key is absent.
            AppId = PlayerPrefs.GetInt("AppId", AppId);
        }

        /// <summary>
        /// 生成应用程序ID
        /// </summary>
        /// <returns></returns>
        public uint GenerateAppId()
        {
            // Starting from 0, the first call returns 1. PlayerPrefs.SetInt writes to memory; the
            // value reaches disk on PlayerPrefs.Save or on a normal quit.
            AppId++;
            PlayerPrefs.SetInt("AppId", AppId);
            return (uint)AppId;
        }
    }
}
