using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.JalnoTec;

/// <summary>
/// Establishes a TLS-stack connection to a host at an already-resolved address, yielding the
/// encrypted stream.
/// </summary>
public interface IJalnoTecConnector
{
    /// <summary>
    /// Resolution is already done by the time this is called, so ipAddress is the target while
    /// hostName and domain are passed separately. The result is nullable, so callers must handle a
    /// null stream.
    /// </summary>
    Task<Stream?> ConnectAsync(string hostName, string domain, int port, IPAddress ipAddress, CancellationToken ct);
}
