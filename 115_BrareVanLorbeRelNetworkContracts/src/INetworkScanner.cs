using BrareVan.LorbeRel.Network.Contracts.CurrentNetwork;

namespace BrareVan.LorbeRel.Network.Contracts;

using System;

/// <summary>
/// Watches adapters and reports which connection type is active.
/// </summary>
public interface INetworkScanner
{
    /// <summary>
    /// Event raised when the current network interface is changed.
    /// </summary>
    event EventHandler<NetworkChangedEventArgs> NetworkChanged;

    /// <summary>
    /// Raised separately from NetworkChanged when a Wi-Fi connection comes up.
    /// </summary>
    event EventHandler? WifiConnected;

    /// <summary>
    /// Gets connected network type
    /// </summary>
    NetworkType ConnectedNetworkType { get; }

    /// <summary>
    /// Check adapters availability
    /// </summary>
    /// <param name="notify">Notify about currently connected type</param>
    void CheckNetworkAdapters(bool notify);
}
