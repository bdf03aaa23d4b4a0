/*
 * A session exposes read-only access to its ID, start time and WebSocket.
 */
using System;

namespace WebSocketSharp.Server {
  public interface IWebSocketSession {
    string    ID        { get; }
    DateTime  StartTime { get; }
    WebSocket WebSocket { get; }
  }
}
