namespace BrareVan.LorbeRel.Network.Contracts.CurrentNetwork;

/// <summary>
/// Enum that represents the current state of a network connection.
/// </summary>
public enum NetworkState
{
    /// <summary>
    /// The network is disconnected.
    /// </summary>
    Disconnected,

    /// <summary>
    /// The network is connected.
    /// </summary>
    Connected
    ,Up = Connected
}
