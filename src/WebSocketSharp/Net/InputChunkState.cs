/*
 * Stages of reading chunked data: data, data end, trailer, then done.
 */
namespace WebSocketSharp.Net {
  internal enum InputChunkState {
    None,
    Data,
    DataEnded,
    Trailer,
    End,
  }
}
