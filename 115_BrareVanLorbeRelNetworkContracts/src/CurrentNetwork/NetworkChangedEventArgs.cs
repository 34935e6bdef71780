namespace BrareVan.LorbeRel.Network.Contracts.CurrentNetwork;

/// <summary>
/// Payload for network change events, pairing the connection type with its state.
/// </summary>
public class NetworkChangedEventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="NetworkChangedEventArgs" /> class.
    /// </summary>
    /// <param name="networkType">The network connection type.</param>
    /// <param name="networkState">The network state.</param>
    public NetworkChangedEventArgs(NetworkType networkType, NetworkState networkState)
    {
        NetworkType = networkType;
        NetworkState = networkState;
    }

    /// <summary>
    /// Gets the network connection type.
    /// </summary>
    public NetworkType NetworkType { get; }

    /// <summary>
    /// Gets the network state.
    /// </summary>
    public NetworkState NetworkState { get; }
}
