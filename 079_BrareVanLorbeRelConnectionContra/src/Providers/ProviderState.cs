using BrareVan.LorbeRel.Connection.Contracts.Models;

namespace BrareVan.LorbeRel.Connection.Contracts.Providers;

/// <summary>
/// Provider is a subcomponent of the LorbeRel library. Providers are responsible for setting up a protocol or
/// or a technology to establish VPN connection.
/// </summary>
public class ProviderState(Guid id, string name) : BaseEnum(id, name)
{
    /// <summary>
    /// Initial state of the provider. No plans to connect or is preparing a connection.
    /// </summary>
    public static readonly ProviderState Init = new(Guid.Empty, nameof(Init));

    /// <summary>
    /// Preparing and trying to establish a connection.
    /// </summary>
    public static readonly ProviderState Connecting = new(Guid.Parse("c077ec71-c218-8d7c-a010-ab44b1afb9da"), nameof(Connecting));

    /// <summary>
    /// The provider has an established connection and ready to route the traffic.
    /// </summary>
    public static readonly ProviderState Connected = new(Guid.Parse("c077ec71-e0ed-8e8a-a020-8dc2f5ffda34"), nameof(Connected));

    /// <summary>
    /// Disconnecting the active connection.
    /// </summary>
    public static readonly ProviderState Disconnecting = new(Guid.Parse("c077ec71-ecf8-8e10-a030-975bc533d23b"), nameof(Disconnecting));

    /// <summary>
    /// In this provider tunnel is not active and is not in use.
    /// </summary>
    public static readonly ProviderState Disconnected = new(Guid.Parse("c077ec71-4857-8b37-a040-a1a4d94a51e0"), nameof(Disconnected));

    /// <summary>
    /// Provider reached an unrecoverable state.
    /// </summary>
    public static readonly ProviderState Failed = new(Guid.Parse("c077ec71-cde0-8e17-a090-548368669faf"), nameof(Failed));
}
