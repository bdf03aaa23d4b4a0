namespace WebSocketSharp.Server
{
  /// <summary>
  /// Indicates the state of a WebSocketServer.
  /// </summary>
  internal enum ServerState
  {
    /// <summary>
    /// Equivalent to the Stop state. This is a transitional state of
    /// a WebSocketServer.
    /// </summary>
    Ready,

    /// <summary>
    /// Indicates that a WebSocketServer has been started and is
    /// receiving a handshake request from a client.
    /// </summary>
    Start,

    /// <summary>
    /// Indicates that a WebSocketServer is shutting down.
    /// </summary>
    ShuttingDown,

    /// <summary>
    /// Indicates that a WebSocketServer has been stopped.
    /// </summary>
    Stop
  }
}
