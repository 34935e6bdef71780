using BrareVan.LorbeRel.Connection.Contracts.Servers;

namespace BrareVan.LorbeRel.Connection.Contracts.Proxy;

/// <summary>
/// Response for server list
/// </summary>
public readonly struct ServerProviderResponse
{
    /// <summary>
    /// Creates a new response for a server list
    /// </summary>
    /// <param name="servers">List of servers that matches the request</param>
    public ServerProviderResponse(IReadOnlyCollection<IVpnServer> servers)
    {
        // The collection is stored as given. A default-constructed response leaves Servers null,
        // so callers should not assume it is non-null.
        Servers = servers;
    }

    /// <summary>
    /// List of servers that matches the request
    /// </summary>
    public IReadOnlyCollection<IVpnServer> Servers { get; }
}
