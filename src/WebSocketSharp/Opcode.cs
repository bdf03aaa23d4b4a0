/*
 * WebSocket frame opcodes in one byte; values 3–7 and 0xB–0xF have no member.
 */
namespace WebSocketSharp {
  internal enum Opcode : byte {
    Cont   = 0x0,
    Text   = 0x1,
    Binary = 0x2,
    Close  = 0x8,
    Ping   = 0x9,
    Pong   = 0xa,
  }
}
