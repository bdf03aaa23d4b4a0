/*
 * Whether HTTP request parsing is at the request line or headers.
 */
namespace WebSocketSharp.Net {
  internal enum InputState {
    RequestLine,
    Headers,
  }
}
