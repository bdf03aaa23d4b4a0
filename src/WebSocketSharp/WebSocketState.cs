/*
 * Connection lifecycle states stored as ushort, from New (0) through Closed (4).
 */
namespace WebSocketSharp {
  public enum WebSocketState : ushort {
    New        = 0,
    Connecting = 1,
    Open       = 2,
    Closing    = 3,
    Closed     = 4,
  }
}
