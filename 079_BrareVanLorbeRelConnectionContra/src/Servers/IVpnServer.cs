/*
 * A VPN server is addressed by IP, port and hostname.
 */
namespace BrareVan.LorbeRel.Connection.Contracts.Servers;

public interface IVpnServer
{
    string Ip { get; }
    ushort Port { get; }
    string Hostname { get; }
}
