/*
 * Translates JalnoTec native errors into a JalnoTecSocketException that carries a SocketError, so
 * socket-level callers see ordinary failure codes.
 */
using System.Net.Sockets;
using uniffi.jalnotec;
using BrareVan.LorbeRel.JalnoTec.Internal;

namespace BrareVan.LorbeRel.JalnoTec.Extensions;

internal static class JalnoTecExceptionExtensions
{
    public static JalnoTecSocketException ToSocketException(this JalnoTecException exception)
    {
        // Resolution failures become HostNotFound, while handshake and ECH errors become
        // ConnectionRefused. Any error kind not listed becomes ConnectionAborted.
        var error = exception switch
        {
            JalnoTecException.ResolveException => SocketError.HostNotFound,
            JalnoTecException.TimedOut => SocketError.TimedOut,
            JalnoTecException.ConnectionClosed or JalnoTecException.IoException => SocketError.ConnectionReset,
            JalnoTecException.HandshakeFailed or JalnoTecException.EchConfigException
                or JalnoTecException.EchRetryRequired => SocketError.ConnectionRefused,
            _ => SocketError.ConnectionAborted,
        };

        return new JalnoTecSocketException(error);
    }
}
