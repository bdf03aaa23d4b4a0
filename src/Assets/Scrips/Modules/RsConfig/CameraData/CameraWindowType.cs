/*
 * Four camera window kinds, with CloseCamera first as default zero.
 */
namespace Assets.Scrips.Modules.RsConfig.CameraData {
    public enum CameraWindowType {
        CloseCamera,
        UsbCamera,
        PadCamera,
        WideSensorCamera,
    }
}
