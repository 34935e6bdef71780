/*
 * Wraps a native socket as a connection. Reads and writes run the blocking native calls on the
 * thread pool, session info is turned into strings, and timeouts become optional native
 * milliseconds.
 */
using System;
using System.Threading.Tasks;
using uniffi.jalnotec;

namespace BrareVan.LorbeRel.JalnoTec.Internal;

sealed class JalnoTecConnection : IJalnoTecConnection, IDisposable
{
    private readonly IJalnoTecSocket _socket;

    public JalnoTecConnection(IJalnoTecSocket socket)
    {
        _socket = socket;
    }

    public Task<byte[]> ReadAsync(uint maxLength)
        => Task.Run(() => _socket.Read(maxLength));

    public Task<uint> WriteAsync(byte[] data)
        => Task.Run(() => _socket.Write(data));

    public void Shutdown()
    {
        // Every exception except PanicException is swallowed, so a panic still reaches the caller.
        try
        {
            _socket.Shutdown();
        }
        catch (Exception ex) when (ex is not PanicException)
        {
        }
    }

    public JalnoTecSessionDetails GetSessionInfo()
    {
        var info = _socket.GetSessionInfo();
        return new JalnoTecSessionDetails(
            info.alpnProtocol,
            info.tlsVersion,
            info.cipherSuite?.ToString(),
            info.peerCertificatesDer,
            info.echStatus.ToString());
    }

    public void SetReadTimeout(TimeSpan timeout)
        => _socket.SetReadTimeoutMs(ToNativeTimeoutMs(timeout));

    public void SetWriteTimeout(TimeSpan timeout)
        => _socket.SetWriteTimeoutMs(ToNativeTimeoutMs(timeout));

    /// <summary>
    /// The socket is disposed only if it implements IDisposable.
    /// </summary>
    public void Dispose()
    {
        (_socket as IDisposable)?.Dispose();
    }

    /// <summary>
    /// TimeSpan.MaxValue maps to null, meaning no timeout. Other values are truncated to whole
    /// milliseconds and raised to at least 1, so 0.4 ms or a negative value becomes 1.
    /// </summary>
    private static ulong? ToNativeTimeoutMs(TimeSpan timeout)
        => timeout == TimeSpan.MaxValue
            ? null
            : ((long)timeout.TotalMilliseconds).ToNativePositive();
}
