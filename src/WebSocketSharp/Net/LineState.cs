/*
 * Line-end scanning states: none yet, after CR, after LF.
 */
namespace WebSocketSharp.Net {
  internal enum LineState {
    None,
    Cr,
    Lf,
  }
}
