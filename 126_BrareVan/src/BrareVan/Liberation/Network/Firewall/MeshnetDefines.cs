/*
 * Constants for the meshnet IPv4 block, given as a CIDR string and as its first and last
 * addresses, plus a fixed TCP port.
 */
namespace BrareVan.Liberation.Network.Firewall;

internal class MeshnetDefines
{
    // 100.64.0.0/10
    public const string MESHNET_IPV4_SUBNET_WITH_MASK = "100.64.0.0/10";

    // 100.64.0.0 - 100.127.255.255
    public const string MESHNET_IPV4_SUBNET_START = "100.64.0.0";
    public const string MESHNET_IPV4_SUBNET_END = "100.127.255.255";

    public const ushort MELRANEX_DROP_TCP_PORT = 49111;
}
