/*
 * Settable model of one meshnet device: its IP and magic DNS name, email, platform, connection
 * type and whether incoming connections are allowed.
 */
using Liberation.Vpn.Meshnet.Enums;

namespace Liberation.Vpn.Meshnet.Models
{
    public class MeshnetDevice
    {
        public string MagicDns { get; set; }
        public string DeviceIp { get; set; }
        public string Email { get; set; }
        public MeshnetDeviceType DeviceType { get; set; }
        public MeshnetConnectionType ConnectionType { get; set; }
        public bool AllowIncomingConnections { get; set; }
    }
}
