using System.Net;

namespace BrareVan.Nat.Mapping;

/// <summary>
/// Holds two address callbacks, one for a client connecting and one for disconnecting; either may
/// be null.
/// </summary>
public class InternalNatEvents
{
    public Action<IPAddress> OnClientConnected;

    public Action<IPAddress> OnClientDisconnected;
}
