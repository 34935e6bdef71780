using System.Net;

namespace BrareVan.Nat.Entities;

/// <summary>
/// An IPv4 address as the uint that IPAddress.Address holds (network order, first octet in the low byte).
/// </summary>
public readonly record struct IpV4(uint Address)
{
    public static IpV4 Parse(string ip) => new((uint)IPAddress.Parse(ip).Address);

    public override string ToString() => new IPAddress(Address).ToString();
}
