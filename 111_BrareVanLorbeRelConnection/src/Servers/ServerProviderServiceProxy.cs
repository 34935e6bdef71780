/*
 * Fetches server candidates by sending a ServerProviderRequest through IQuery and returning the
 * Servers of the ServerProviderResponse.
 */
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Connection.Contracts;
using BrareVan.LorbeRel.Connection.Contracts.Models;
using BrareVan.LorbeRel.Connection.Contracts.Proxy;
using BrareVan.LorbeRel.Connection.Contracts.Servers;

namespace BrareVan.LorbeRel.Connection.Servers;

public class ServerProviderServiceProxy : IServerProviderServiceProxy
{
    private readonly IQuery _query;

    public ServerProviderServiceProxy(IQuery query)
    {
        _query = query;
    }

    [Obsolete("can not simply obsolete. warnings as errors. default params also do not help.")]
    public async Task<IReadOnlyCollection<IVpnServer>> GetBestServer(
        ConnectionTechnology technology,
        ConnectionProtocol protocol,
        params IConnectionFeature[] features)
    {
        // Technology, protocol and the features array go into the request unchanged; when no
        // features are given, params supplies an empty array.
        var request = new ServerProviderRequest(technology, protocol, features);
        var response = await _query.Query
        <ServerProviderRequest, ServerProviderResponse>(request).ConfigureAwait(false);
        // The collection is returned as received, with no filtering or ordering.
        return response.Servers;
    }
}
