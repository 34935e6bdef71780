using System.Linq;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.Contracts.Proxy;
using BrareVan.LorbeRel.Connection.Contracts.Servers;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

namespace BrareVan.LorbeRel.Vpn.Services;

/// <summary>
/// Answers the service's server request with the server the app picked last; the port is the
/// one the server lists for the protocol in use (0 when it lists none).
/// </summary>
internal class ServerProviderAppProxy(ILastPickedServersRepository lastPickedServers) : IServerProviderAppProxy
{
    public async Task<ServerProviderResponse> HandleServiceRequest(ServerProviderRequest request)
    {
        var server = await lastPickedServers.GetLastPickedServer().ConfigureAwait(false);
        if (server is null)
        {
            return new ServerProviderResponse([]);
        }

        var info = server.ServerConnectRelatedInfo;
        var port = info.ProtocolPortDictionary.TryGetValue(info.CurrentVpnProtocol, out var p) ? p ?? 0 : 0;
        return new ServerProviderResponse([new VpnServer(info.Ip, (ushort)port, server.MetaData.HostName)]);
    }
}
