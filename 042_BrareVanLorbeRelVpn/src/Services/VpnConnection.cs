using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Vpn.Services;

/// <summary>
/// Turns a picked server and query into connection settings and hands them to the service; the
/// server is remembered as the last picked one for retries.
/// </summary>
internal class VpnConnection(
    IVpnConnectionService vpnConnectionService,
    IVpnConnectionSettingsProvider settingsProvider,
    ILastPickedServersRepository lastPickedServers,
    ILogger<VpnConnection> logger) : IVpnConnection
{
    public async Task Connect(ConnectionRelatedInformation? connectionInfo, CancellationToken ct = default)
    {
        if (connectionInfo is null)
        {
            logger.LogWarning("Connect called without connection information, nothing to connect to");
            return;
        }

        var server = connectionInfo.Server;
        var protocol = connectionInfo.Query.Protocol ?? server.ServerConnectRelatedInfo.CurrentVpnProtocol;
        lastPickedServers.SetLastPickedServer(server);
        var settings = await settingsProvider.CreateVpnConnectionSettings(server, protocol).ConfigureAwait(false);
        await vpnConnectionService.Connect(settings, ct).ConfigureAwait(false);
    }

    public Task Disconnect() => vpnConnectionService.Disconnect();
}
