/*
 * Describes a requested VPN connection: target server and location, credentials, protocol, DNS
 * hosts and the connection and flow ids. Each string and array property starts empty rather than
 * null. Equality looks only at ServerId, so two requests for one server with different protocols
 * or credentials compare equal.
 */
#nullable enable
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Meshnet;
using System;
using System.Runtime.Serialization;

namespace BrareVan.LorbeRel.Connection.Contracts.Requests;

public class ConnectionRequest : IEquatable<ConnectionRequest>
{
    public int ServerId { get; set; }
    public string ServerName { get; set; } = string.Empty;

    [DataMember(IsRequired = true)]
    public string UserName { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;

    public Enums.VpnProtocol VpnProtocol { get; set; }

    public string[] ServerCategories { get; set; } = Array.Empty<string>();
    public int ServerCountryId { get; set; }
    public string ServerCountry { get; set; } = string.Empty;
    public string ServerCountryCode { get; set; } = string.Empty;
    public int ServerCityId { get; set; }
    public string ServerCityName { get; set; } = string.Empty;
    public string[] DnsHosts { get; set; } = Array.Empty<string>();
    public string[] WhitelistedDnsHosts { get; set; } = Array.Empty<string>();
    public string ServerIp { get; set; } = string.Empty;
    public bool ExitNode { get; set; }
    public string DomainName { get; set; } = string.Empty;
    public string ServerDomain { get; set; } = string.Empty;
    public bool ForceLocalAccessThroughExitNode { get; set; }
    public Guid ConnectionId { get; set; }
    public Guid ConnectionFlowId { get; set; }
    [DataMember]
    public MeshnetOsType MeshnetOsType { get; set; }
    public bool IsVirtualServer { get; set; }
    public bool UsePostQuantumEncryption { get; set; }
    public VpnCredentials[] VpnCredentials { get; set; } = Array.Empty<VpnCredentials>();
    /// <summary>
    /// Null when no port is given.
    /// </summary>
    public int? ServerPort { get; set; }

    public bool Equals(ConnectionRequest? other)
    {
        if (other is null)
        {
            return false;
        }

        // Same instance is equal without comparing fields.
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // Example: requests with ServerId 42 and 42 but different ServerName or VpnProtocol return
        // true, while 42 and 43 return false.
        return ServerId == other.ServerId;
    }
}
