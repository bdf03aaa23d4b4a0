/*
 * WebSocket frame FIN bit: more fragments follow, or this frame is final.
 */
namespace WebSocketSharp {
  internal enum Fin : byte {
    More  = 0x0,
    Final = 0x1,
  }
}
