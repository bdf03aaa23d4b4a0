namespace Assets.Scrips.Modules.RsModules.Event {
    public class EventConst {
        public const string OnShowRendering4DPanel = "OnShowRendering4DPanel";
        /// <summary>
        /// 主摄像机视角变更
        /// </summary>
        public const string MainCameraViewChange = "MainCameraViewChange";
        /// <summary>
        /// 分屏开关发生改变
        /// </summary>
        public const string OnSplitScreenSwitchChange = "OnSplitScreenSwitchChange";
        /// <summary>
        /// Edl效果配置发生改变
        /// </summary>
        public const string OnEdlEnableChange = "OnEdlEnableChange";
        /// <summary>
        /// 色彩反转
        /// </summary>
        public const string OnColorFlipChange = "OnColorFlipChange";
        /// <summary>
        /// 点大小
        /// </summary>
        public const string OnPointSizeChange = "OnPointSizeChange";
        public const string UpdatePointCloud = "UpdatePointCloud";
        /// <summary>
        /// 更新SdkFrameData对象
        /// </summary>
        public const string UpdateSdkFrameData = "UpdateSdkFrameData";
        /// <summary>
        /// 更新相机正交角度
        /// </summary>
        public const string UpdateCameraOrthographicRotate = "UpdateCameraOrthographicRotate";
        /// <summary>
        /// 视角相机开关
        /// </summary>
        public const string UpdateWindowRgbCameraEnableChange = "UpdateWindowRgbCameraEnableChange";
        /// <summary>
        /// 视角相机点击定位
        /// </summary>
        public const string UpdateWindowRgbCameraClickChange = "UpdateWindowRgbCameraClickChange";
        /// <summary>
        /// 图像点云开关
        /// </summary>
        public const string UpdateFramePointCloudEnableChange = "UpdateFramePointCloudEnableChange";
        /// <summary>
        /// 地图点云开关
        /// </summary>
        public const string UpdateSlamPointCloudEnableChange = "UpdateSlamPointCloudEnableChange";
        /// <summary>
        /// 写点云开关
        /// </summary>
        public const string OnWriteSwitchChange = "OnWriteSwitchChange";
        /// <summary>
        /// 回放开关
        /// </summary>
        public const string OnReaderSwitchChange = "OnReaderSwitchChange";
        /// <summary>
        /// 加载pcd开关
        /// </summary>
        public const string OnLoadSwitchChange = "OnLoadSwitchChange";
        /// <summary>
        /// 显示提示
        /// </summary>
        public const string OnShowHintChange = "OnShowHintChange";
        /// <summary>
        /// 分辨率改变了
        /// </summary>
        public const string OnScreenResolutionChange = "OnScreenResolutionChange";
        /// <summary>
        /// 显示警告
        /// </summary>
        public const string OnShowAlertChange = "OnShowAlertChange";
        /// <summary>
        /// 显示加载动画
        /// </summary>
        public const string OnShowLoading = "OnShowLoading";
        /// <summary>
        /// 系统语言改变了
        /// </summary>
        public const string SystemLanguageChange = "SystemLanguageChange";
        /// <summary>
        /// 显示Tooltip
        /// </summary>
        public const string OnShowTooltipChange = "OnShowTooltipChange";
        /// <summary>
        /// 设备状态发生改变
        /// </summary>
        public const string OnDeviceStatusChange = "OnDeviceStatusChange";
    }
}
