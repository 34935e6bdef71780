/*
 * Contract for a line-based text stream that connects to a host and port, writes lines, reads
 * lines with cancellation, and disconnects.
 */
namespace BrareVan.LorbeRel.Connection.OpenVpn.Management.Interfaces;

using System.Threading;
using System.Threading.Tasks;

public interface IManagementStream
{
    Task Connect(string host, int port);

    Task WriteLine(string message);

    Task<string> ReadLine(CancellationToken cancellationToken);

    void Disconnect();
}
