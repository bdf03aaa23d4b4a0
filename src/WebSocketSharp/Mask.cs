/*
 * Value of a WebSocket frame's MASK bit: payload masked or not.
 */
namespace WebSocketSharp {
  internal enum Mask : byte {
    Off = 0x0,
    On  = 0x1,
  }
}
