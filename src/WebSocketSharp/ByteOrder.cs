/*
 * Byte order choices: Little is 0 and Big is 1.
 */
namespace WebSocketSharp {
  public enum ByteOrder {
    Little = 0,
    Big    = 1,
  }
}
