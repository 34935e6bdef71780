namespace BrareVan.LorbeRel.JalnoTec.Internal;

using System.Net.Sockets;

/// <summary>
/// Fails the connect attempt with a socket error code so the caller's normal fallback policy applies.
/// </summary>
internal sealed class JalnoTecSocketException : SocketException
{
    /// <summary>
    /// The SocketError value is passed through as the native error code.
    /// </summary>
    public JalnoTecSocketException(SocketError error)
        : base((int)error)
    {
    }
}
