using BrareVan.LorbeRel.Connection.Contracts.Models;

namespace BrareVan.LorbeRel.Connection.Contracts.Proxy;

/// <summary>
/// Request for obtaining server list for a specific technology
/// </summary>
public readonly struct ServerProviderRequest
{
    /// <summary>
    /// Creates a new request for a server list
    /// </summary>
    /// <param name="technology">Connection technology used by the connection provider.</param>
    /// <param name="protocol">Connection protocol used by the connection provider.</param>
    /// <param name="features">Connection features supported by the connection provider.</param>
    public ServerProviderRequest(ConnectionTechnology technology, ConnectionProtocol protocol, params IConnectionFeature[] features)
    {
        // The array is kept as passed, not copied. With no features given it is empty, but a
        // default-constructed struct leaves Features null.
        Technology = technology;
        // Protocol is stored separately from Technology and is not checked against
        // Protocol.Technology, so mismatched pairs are accepted.
        Protocol = protocol;
        Features = features;
    }

    /// <summary>
    /// Connection technology used by the connection provider.
    /// </summary>
    public ConnectionTechnology Technology { get; }

    /// <summary>
    /// Connection protocol used by the connection provider.
    /// </summary>
    public ConnectionProtocol Protocol { get; }

    /// <summary>
    /// Connection features supported by the connection provider.
    /// </summary>
    public IConnectionFeature[] Features { get; }
}
