/*
 * Compression options stored in a byte; Deflate is the only actual method.
 */
namespace WebSocketSharp {
  public enum CompressionMethod : byte {
    None    = 0,
    Deflate = 1,
  }
}
