namespace WebSocketSharp.Net
{
  /// <summary>
  /// Specifies the scheme for authentication.
  /// </summary>
  public enum AuthenticationSchemes
  {
    /// <summary>
    /// Not authenticated.
    /// </summary>
    None,

    /// <summary>
    /// Specifies digest authentication.
    /// </summary>
    Digest,

    /// <summary>
    /// Specifies basic authentication.
    /// </summary>
    Basic = 8,

    /// <summary>
    /// Specifies anonymous authentication.
    /// </summary>
    Anonymous = 1 << 15
  }
}
