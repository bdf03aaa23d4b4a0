/*
 * Defines the keys under which SuperSensorUiManager registers its panels and the names of the
 * layer objects under PointCloudView. The manager joins a layer name with a panel name to find
 * each panel's transform.
 */
namespace Assets.Scrips.Modules.RsModules.LevelModules.HmiDebug.UIPresenters
{
    //UI的名字
    public class SuperSensorUiPresenterName
    {
        /// <summary>
        /// Each key has the same text as the panel object's name in the manager's lookup paths.
        /// </summary>
        public const string SuperSensorMainPanel = "SuperSensorMainPanel";
        public const string ImageTexturePanel = "ImageTexturePanel";
        public const string ThreeDInteractionPanel = "ThreeDInteractionPanel";
        public const string PlayerPanel = "PlayerPanel";
        public const string LoadDataPanel = "LoadDataPanel";
        public const string SaveDataPanel = "SaveDataPanel";
        public const string LoadingDataPanel = "LoadingDataPanel";
        public const string HintPanel = "HintPanel";
        public const string AlertPanel = "AlertPanel";
        public const string LoadingPanel = "LoadingPanel";
        public const string TooltipPanel = "TooltipPanel";
        public const string DeviceMangerPanel = "DeviceMangerPanel";
    }

    //UI层级
    public class UiLayer
    {
        public const string SceneLayer = "SceneLayer";
        public const string UiBackgroundLayer = "UiBackgroundLayer";
        /// <summary>
        /// Joined with a slash and a panel name to form a lookup path, e.g.
        /// MainLayer/ImageTexturePanel.
        /// </summary>
        public const string MainLayer = "MainLayer";
        public const string WindowLayer = "WindowLayer";
        public const string CommonWindowLayer = "CommonWindowLayer";
        /// <summary>
        /// The loading layer holds the spinner, loading-progress and tooltip panels.
        /// </summary>
        public const string LoadingLayer = "LoadingLayer";
        public const string ChartsViewLayer = "ChartsViewPanel";
    }
}
