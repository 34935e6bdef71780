namespace BrareVan.Nat.Mapping;

/// <summary>
/// Represents type of a packet to track.
/// This also used to differ between packets expire times.
/// </summary>
public enum ProtocolKind
{
    /// <summary>
    /// Tcp and Udp match their IP protocol numbers; Icmp uses a negative value of its own.
    /// </summary>
    Icmp = -2,
    None = 0,
    Tcp = 6,
    Udp = 17
}
