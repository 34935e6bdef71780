using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Network.Contracts.CurrentNetwork;

/// <summary>
/// Current network view; the type flags are synchronous while internet reachability is computed
/// asynchronously.
/// </summary>
public interface ICurrentNetwork
{
    /// <summary>
    /// Event raised when the current network interface is changed. Type of network in this event is recalced after DisableLan is changed,
    /// contrary to static <see cref="Network"/>, called "Interface changed"
    /// </summary>
    event EventHandler<NetworkChangedEventArgs> NetworkChanged;

    /// <summary>
    /// Synchronous snapshots of the connection type; these can differ from the asynchronous
    /// internet result.
    /// </summary>
    bool IsConnectedToWifi { get; }

    bool IsConnectedToEthernet { get; }

    bool IsConnectedToCellular { get; }

    /// <summary>
    /// Gets the HasInternetAccess flag - the most accurate data regarding current connectivity state as of now.
    /// THIS FLAG IS RECALCULATED IN ASYNC MANNER, COMPARING TO THE 'CONNECTED' FLAG OBJECT PROPERTY!!!
    /// </summary>
    Task<bool> IsConnectedToInternet(CancellationToken ct = default);

    /// <summary>
    /// Checks reachability of the named API separately from general internet access.
    /// </summary>
    Task<bool> IsMelranexApiAvailable(CancellationToken ct);
}
