/*
 * Settings for one VPN connection. The Id, configuration text, credentials and server address are
 * fixed by the constructor. The type, adapter, exit-node flags, DNS lists and Tag can change
 * afterwards, and UsePostQuantumEncryption can be set only in an object initializer.
 */
using System.Net;
using System;

namespace BrareVan.LorbeRel.Connection.Providers.CalroRio.Models;

public class WhisperVpnConnection
{
    public WhisperVpnConnection(Guid id, string vpnConfig, string username, string password, string connectionVpnType, IPAddress vpnServerAddress)
    {
        Id = id;
        VpnConfig = vpnConfig;
        UserName = username;
        Password = password;
        ConnectionVpnType = connectionVpnType;
        VpnServerAddress = vpnServerAddress;
    }

    public Guid Id { get; }

    public string VpnConfig { get; }

    public object Tag { get; set; }

    public string UserName { get; }

    public string Password { get; }

    public string ConnectionVpnType { get; set; }

    public bool ExitNodeConnection { get; set; }

    public bool ForceLocalAccessThroughExitNode { get; set; }

    public string AdapterName { get; set; }

    public bool UsePostQuantumEncryption { get; init; }

    /// <summary>
    /// Both arrays start empty, so reading them needs no null check unless a caller assigns null.
    /// </summary>
    public string[] DnsHosts { get; set; } = [];

    public IPAddress[] WhitelistedDnsAddresses { get; set; } = [];

    public IPAddress VpnServerAddress { get; }
}
