/*
 * Asks the server provider proxy for servers that match a technology, a protocol and a feature
 * set. It returns the first one, or null when the collection is empty.
 */
using BrareVan.LorbeRel.Connection.Contracts;
using BrareVan.LorbeRel.Connection.Contracts.Models;
using BrareVan.LorbeRel.Connection.Contracts.Servers;

namespace BrareVan.LorbeRel.Connection.Servers;

public class ServerProvider : IServerProvider
{
    private readonly IServerProviderServiceProxy _serverProviderProxy;

    public ServerProvider(IServerProviderServiceProxy serverProviderProxy)
    {
        _serverProviderProxy = serverProviderProxy;
    }

    /// <summary>
    /// The result order comes from the proxy; no ranking happens here.
    /// </summary>
    public async Task<IVpnServer?> GetBestServer(ConnectionTechnology technology, ConnectionProtocol protocol, params IConnectionFeature[] features)
        => (await _serverProviderProxy.GetBestServer(technology, protocol, features).ConfigureAwait(false)).FirstOrDefault();
}
