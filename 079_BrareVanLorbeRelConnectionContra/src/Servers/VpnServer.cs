/*
 * Immutable value record holding a server's IP, port and hostname.
 */
namespace BrareVan.LorbeRel.Connection.Contracts.Servers;

public record VpnServer(string Ip, ushort Port, string Hostname) : IVpnServer;
