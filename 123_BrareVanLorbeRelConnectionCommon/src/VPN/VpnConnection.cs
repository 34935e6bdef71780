/*
 * Describes one VPN connection. The id, config text, credentials and server address are fixed at
 * construction, and the protocol type is set there too. Options such as the exit-node flags,
 * adapter name, post-quantum flag and DNS lists are set afterwards.
 */
using LorbeRel.Shared;
using System;
using System.Net;

namespace BrareVan.LorbeRel.Connection.Common.VPN;

public class VpnConnection
{
    /// <summary>
    /// Both lists start as empty arrays rather than null.
    /// </summary>
    public string[] DnsHosts { get; set; } = [];
    public IPAddress[] WhitelistedDnsAddresses { get; set; } = [];

    public VpnConnection(
        Guid id,
        string vpnConfig,
        string username,
        string password,
        string connectionVpnType,
        IPAddress vpnServerAddress)
    {
        // Config, username, password and type are checked with Guard.NotEmpty. The id and
        // vpnServerAddress are not checked.
        Guard.NotEmpty(vpnConfig, nameof(vpnConfig));
        Guard.NotEmpty(username, nameof(username));
        Guard.NotEmpty(password, nameof(password));
        Guard.NotEmpty(connectionVpnType, nameof(connectionVpnType));

        Id = id;
        VpnConfig = vpnConfig;
        UserName = username;
        Password = password;
        ConnectionVpnType = connectionVpnType;
        VpnServerAddress = vpnServerAddress;
    }

    public Guid Id { get; }

    public string VpnConfig { get; }
    /// <summary>
    /// Tag and AdapterName start as null even though their types are non-nullable, so read them
    /// only after they are assigned.
    /// </summary>
    public object Tag { get; set; } = null!;
    public string UserName { get; }
    public string Password { get; }
    public string ConnectionVpnType { get; set; } 
    public bool ExitNodeConnection { get; set; }

    public bool ForceLocalAccessThroughExitNode { get; set; }

    public string AdapterName { get; set; } = null!;

    public bool UsePostQuantumEncryption { get; init; }

    public IPAddress VpnServerAddress { get; }
}
