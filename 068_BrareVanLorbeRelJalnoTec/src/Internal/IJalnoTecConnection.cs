using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.JalnoTec.Internal;

/// <summary>
/// An established JalnoTec connection to a remote host.
/// </summary>
internal interface IJalnoTecConnection : IDisposable
{
    /// <summary>
    /// Read up to the given number of bytes from the connection; an empty array signals EOF.
    /// </summary>
    Task<byte[]> ReadAsync(uint maxLength);

    /// <summary>
    /// Write the given bytes; return the number of bytes written.
    /// </summary>
    Task<uint> WriteAsync(byte[] data);

    /// <summary>
    /// Shutdown the connection but keep the handle valid until Dispose.
    /// </summary>
    void Shutdown();

    /// <summary>
    /// Retrieve the session details.
    /// </summary>
    JalnoTecSessionDetails GetSessionInfo();

    /// <summary>
    /// Apply a timeout to native reads.
    /// </summary>
    void SetReadTimeout(TimeSpan timeout);

    /// <summary>
    /// Apply a timeout to native writes.
    /// </summary>
    void SetWriteTimeout(TimeSpan timeout);
}
