/*
 * Mutable description of a server connection: the server's identity and location, credentials,
 * protocol choice, DNS and exit-node flags, and the ids of the connection and its flow. Equality
 * rests on ServerId alone, so two requests for the same server with different credentials or
 * protocols compare equal.
 */
using LorbeRel.Core.Models.Vpn;
using System;
using System.Runtime.Serialization;
using LorbeRel.Core.Meshnet;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;

public class ConnectionRequest : IEquatable<ConnectionRequest>
{
    public int ServerId { get; set; }

    /// <summary>
    /// Strings and arrays here default to empty rather than null, so readers only meet null if a
    /// caller assigns it.
    /// </summary>
    public string ServerName { get; set; } = string.Empty;

    [DataMember(IsRequired = true)]
    public string UserName { get; set; } = string.Empty;

    public string Password { get; set; } = string.Empty;

    /// <summary>
    /// The Enums prefix picks the contracts' VpnProtocol, not the one imported from
    /// LorbeRel.Core.Models.Vpn.
    /// </summary>
    public Enums.VpnProtocol VpnProtocol { get; set; }

    public string[] ServerCategories { get; set; } = [];

    public string ServerCountry { get; set; } = string.Empty;

    public string ServerCountryCode { get; set; } = string.Empty;

    public string ServerCityName { get; set; } = string.Empty;

    public string ServerCityCode { get; set; } = string.Empty;

    public string ServerEntryCountryCode { get; set; } = string.Empty;

    public int ServerCountryId { get; set; }

    public int ServerCityId { get; set; }

    public string[] DnsHosts { get; set; } = [];

    public string[] WhitelistedDnsHosts { get; set; } = [];

    public bool ExitNode { get; set; }

    public bool ForceLocalAccessThroughExitNode { get; set; }

    public string ServerIp { get; set; } = string.Empty;

    public string DomainName { get; set; } = string.Empty;

    public string ServerDomain { get; set; } = string.Empty;

    public Guid ConnectionId { get; set; }

    public Guid ConnectionFlowId { get; set; }

    public VpnCredentials[] VpnCredentials { get; set; } = [];

    [DataMember]
    public MeshnetOsType MeshnetOsType { get; set; }

    public bool IsVirtualServer { get; set; } = false;

    public bool UsePostQuantumEncryption { get; set; } = false;

    /// <summary>
    /// Nullable, and null until a port is assigned.
    /// </summary>
    public int? ServerPort { get; set; }

    /// <summary>
    /// Null gives false and the same reference gives true; otherwise only ServerId is compared, so
    /// two requests with ServerId 42 but different ServerName or Password are equal.
    /// </summary>
    public bool Equals(ConnectionRequest? other)
    {
        if (other == null)
        {
            return false;
        }

        return ReferenceEquals(this, other) ||
            ServerId == other.ServerId;
    }
}
