/*
 * Describes one VPN connection: its id, config, credentials, type and server address, plus options
 * set later. Config, username, password and type are checked with Guard.NotEmpty before anything
 * is assigned. The server address is not checked. Id, config, credentials and address are fixed
 * after construction, the post-quantum flag is init-only, and type, tag, adapter name and the
 * exit-node flags stay settable. The DNS arrays start empty rather than null.
 */
using LorbeRel.Shared;
using System;
using System.Net;

namespace BrareVan.LorbeRel.LegacyConnection.Common.VPN;

public class VpnConnection
{
    public string[] DnsHosts { get; set; } = [];
    public IPAddress[] WhitelistedDnsAddresses { get; set; } = [];
    public VpnConnection(Guid id, string vpnConfig, string username, string password, string connectionVpnType, IPAddress vpnServerAddress)
    {
        Guard.NotEmpty(vpnConfig);
        Guard.NotEmpty(username);
        Guard.NotEmpty(password);
        Guard.NotEmpty(connectionVpnType);

        Id = id;
        VpnConfig = vpnConfig;
        UserName = username;
        Password = password;
        ConnectionVpnType = connectionVpnType;
        VpnServerAddress = vpnServerAddress;
    }

    public Guid Id { get; }
    public string VpnConfig { get; }
    public object? Tag { get; set; }
    public string UserName { get; }
    public string Password { get; }
    public string ConnectionVpnType { get; set; }
    public bool ExitNodeConnection { get; set; }
    public bool ForceLocalAccessThroughExitNode { get; set; }
    public string AdapterName { get; set; }
    public bool UsePostQuantumEncryption { get; init; }

    public IPAddress VpnServerAddress { get; }
}
