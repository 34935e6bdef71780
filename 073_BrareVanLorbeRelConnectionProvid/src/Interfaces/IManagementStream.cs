/*
 * Line-based channel to the OpenVPN management interface: connect, write and read text lines,
 * disconnect.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Interfaces;

internal interface IManagementStream
{
    Task Connect(IPEndPoint managementEndpoint);

    Task WriteLine(string message);

    Task<string> ReadLine(CancellationToken cancellationToken);

    void Disconnect();
}
