/*
 * Derives a server IP endpoint from a VPN configuration string.
 */
using System.Net;

namespace BrareVan.LorbeRel.Connection.Telio.Meshnet.Interfaces;

public interface IServerIpProvider
{
    IPEndPoint GetServerIPEndPoint(string vpnConfig);
}
