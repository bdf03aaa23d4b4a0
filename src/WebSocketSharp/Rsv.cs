/*
 * Value of one reserved RSV bit of a frame, off or on.
 */
namespace WebSocketSharp {
  internal enum Rsv : byte {
    Off = 0x0,
    On  = 0x1,
  }
}
