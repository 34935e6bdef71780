using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.OpenVpn.Management.Interfaces;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Service.OpenVpn;

/// <summary>
/// Retries the connect while the management port comes up (13 tries, 400 ms apart), as 073's client of its own stream does.
/// </summary>
public sealed class ResilientTcpManagementClient(IManagementStream managementStream, ILogger<ResilientTcpManagementClient> logger) : IManagementStream
{
    private const int NumberOfConnectionRetries = 13;

    public async Task Connect(string host, int port)
    {
        for (var i = 1; ; i++)
        {
            try
            {
                await managementStream.Connect(host, port);
                return;
            }
            catch (SocketException ex) when (i < NumberOfConnectionRetries)
            {
                logger.LogWarning(ex, "Failed to connect to management interface. Retrying after 400 ms.");
                await Task.Delay(400);
            }
        }
    }

    public Task WriteLine(string message) => managementStream.WriteLine(message);

    public Task<string> ReadLine(CancellationToken cancellationToken) => managementStream.ReadLine(cancellationToken);

    public void Disconnect() => managementStream.Disconnect();
}
