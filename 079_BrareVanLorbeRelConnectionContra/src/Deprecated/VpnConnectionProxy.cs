using LorbeRel.Core.Attributes;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Vpn;
using System;
using System.Runtime.Serialization;

namespace BrareVan.LorbeRel.Connection.Contracts.Deprecated;

/// <summary>
/// Representation of a VPN connection.
/// </summary>
/// <remarks>
/// Required for 7.12 and earlier compatibility.
/// </remarks>
[Obsolete("7.12 and earlier.")]
public class VpnConnectionProxy : IEquatable<VpnConnectionProxy>
{
    public int ServerId { get; set; }
    /// <summary>
    /// Strings and arrays start empty, not null, so a new instance can be read without null checks.
    /// </summary>
    public string ServerName { get; set; } = "";
    [DataMember(IsRequired = true)]
    public string UserName { get; set; } = "";
    public string Password { get; set; } = "";
    public string[] ServerCategories { get; set; } = Array.Empty<string>();
    public string ServerCountry { get; set; } = "";
    public string ServerCountryCode { get; set; } = "";
    public string ServerCityName { get; set; } = "";
    public string[] DnsHosts { get; set; } = Array.Empty<string>();
    public string ServerIp { get; set; } = "";
    public VpnProtocolProxy VpnProtocol { get; set; }
    public string DomainName { get; set; } = "";
    public string ServerDomain { get; set; } = "";
    public int ServerCountryId { get; set; }
    public int ServerCityId { get; set; }
    public bool ExitNode { get; set; }
    public bool ForceLocalAccessThroughExitNode { get; set; }
    //Dedicated IP & Threat protection lite
    public VpnCredentials[] VpnCredentials { get; set; } = Array.Empty<VpnCredentials>();
    public Guid ConnectionId { get; set; }
    public Guid ConnectionFlowId { get; set; }
    [DataMember]
    public MeshnetOsType MeshnetOsType { get; set; }

    /// <summary>
    /// Two instances are equal when they are the same instance or share a ServerId. Name, protocol,
    /// credentials and connection ids are ignored.
    /// </summary>
    public bool Equals(VpnConnectionProxy? other)
    {
        return other != null
            && (this == other
            || ServerId == other.ServerId);
    }
}

/// <summary>
/// Representation of a VPN connection protocol.
/// </summary>
/// <remarks>
/// Required for 7.12 and earlier compatibility.
/// 
/// <see cref="global::LorbeRel.Core.Attributes.MultiDescriptionAttribute"/> are required here to support deserialization from the configuration file.
/// </remarks>
[Obsolete("7.12 and earlier.")]
public enum VpnProtocolProxy
{
    /// <summary>
    /// Several members share one description, so a description alone cannot tell them apart.
    /// </summary>
    [MultiDescription("OpenVPN")] Udp,
    [MultiDescription("OpenVPN")] Tcp,
    [MultiDescription("OpenVPN")] XorUdp,
    [MultiDescription("OpenVPN")] XorTcp,
    [MultiDescription("ValsaLia")] ValsaLiaUdp
}
