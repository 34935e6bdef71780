/*
 * Mutable data holder for one meshnet device. It holds a nullable magic DNS name, IP and email,
 * plus the device type, the connection type and an incoming-connections flag.
 */
using BrareVan.LorbeRel.Connection.Common.Meshnet.Enums;

namespace BrareVan.LorbeRel.Connection.Common.Meshnet.Models;

public class MeshnetDevice
{
    public string? MagicDns { get; set; }
    public string? DeviceIp { get; set; }
    public string? Email { get; set; }
    public MeshnetDeviceType DeviceType { get; set; }
    public MeshnetConnectionType ConnectionType { get; set; }
    public bool AllowIncomingConnections { get; set; }
}
