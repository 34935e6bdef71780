/*
 * Describes one legacy VPN connection: the target server and its location, credentials, protocol,
 * DNS hosts, exit-node flags and connection identifiers. Its string and array properties start as
 * empty strings or empty arrays rather than null, so readers need no null checks unless a caller
 * sets null. Only UserName and MeshnetOsType carry DataMember attributes.
 */
using System;
using System.Runtime.Serialization;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Deprecated
{
    [Obsolete("7.12 and earlier.")]
    public class VpnConnectionProxy : IEquatable<VpnConnectionProxy>
    {
        public int ServerId { get; set; }
        public string ServerName { get; set; } = "";
        [DataMember(IsRequired = true)]
        public string UserName { get; set; } = "";
        public string Password { get; set; } = "";
        public VpnProtocolProxy VpnProtocol { get; set; }
        public string[] ServerCategories { get; set; } = Array.Empty<string>();
        public string ServerCountry { get; set; } = "";
        public string ServerCountryCode { get; set; } = "";
        public string ServerCityName { get; set; } = "";
        public string[] DnsHosts { get; set; } = Array.Empty<string>();
        public string ServerIp { get; set; } = "";
        public string DomainName { get; set; } = "";
        public string ServerDomain { get; set; } = "";
        public int ServerCountryId { get; set; }
        public int ServerCityId { get; set; }
        public bool ExitNode { get; set; }
        public bool ForceLocalAccessThroughExitNode { get; set; }
        public Guid ConnectionId { get; set; }
        public VpnCredentials[] VpnCredentials { get; set; } = Array.Empty<VpnCredentials>();
        public Guid ConnectionFlowId { get; set; }

        [DataMember]
        public MeshnetOsType MeshnetOsType { get; set; }

        /// <summary>
        /// Equality depends on ServerId alone, so every other field is ignored; for example,
        /// ServerId 5 with Udp equals ServerId 5 with Tcp and different credentials. A null
        /// argument is never equal.
        /// </summary>
        public bool Equals(VpnConnectionProxy? other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return ServerId == other.ServerId;
        }
    }
}
