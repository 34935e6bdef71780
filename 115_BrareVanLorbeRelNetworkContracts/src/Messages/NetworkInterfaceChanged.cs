/*
 * Immutable message holding only a network state; unlike the sibling messages, it implements no
 * event interfaces.
 */
using BrareVan.LorbeRel.Network.Contracts.CurrentNetwork;

namespace BrareVan.LorbeRel.Network.Contracts.Messages;

public sealed class NetworkInterfaceChanged
{
    public NetworkInterfaceChanged(NetworkState networkState)
    {
        NetworkState = networkState;
    }

    public NetworkState NetworkState { get; }
}
