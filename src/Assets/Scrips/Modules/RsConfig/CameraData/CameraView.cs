/*
 * Camera viewpoints: FrontView first as default zero, then six direction names.
 */
namespace Assets.Scrips.Modules.RsConfig.CameraData {
    public enum CameraView {
        FrontView,
        Top,
        Bottom,
        Left,
        Right,
        Forward,
        Back,
    }
}
