using System.Net;

namespace BrareVan.Liberation.OS.Devices;

/// <summary>
/// The ToString override replaces the record's generated format.
/// </summary>
public record struct IPv4AdapterProperties(IPAddress ipAddress, IPAddress mask, uint index)
{
    public IPAddress IpAddress { get; } = ipAddress;
    public IPAddress Mask { get; } = mask;
    public uint Index { get; } = index;

    public override string ToString()
    {
        return $"Index {Index} Ip Address: {IpAddress} Mask {Mask}";
    }
}
