/*
 * Holds what a connection attempt needs: config text, credentials, VPN type, exit-node and adapter
 * settings and DNS hosts. AssignedIpInformation separately pairs the IPv4 and IPv6 addresses a
 * status can report.
 */
using System;
using LorbeRel.Shared;

namespace Liberation.Vpn.VPN
{
    public class VpnConnection
    {
        public VpnConnection(Guid id, string vpnConfig, string username, string password, string connectionVpnType)
        {
            // Each of the four strings goes through Guard.NotEmpty; the Guid id has no check.
            Guard.NotEmpty(vpnConfig, nameof(vpnConfig));
            Guard.NotEmpty(username, nameof(username));
            Guard.NotEmpty(password, nameof(password));
            Guard.NotEmpty(connectionVpnType, nameof(connectionVpnType));

            Id = id;
            VpnConfig = vpnConfig;
            UserName = username;
            Password = password;
            ConnectionVpnType = connectionVpnType;
        }

        public Guid Id { get;  }

        public string VpnConfig { get; }

        /// <summary>
        /// Free slot for caller data; nothing shown here reads or sets it.
        /// </summary>
        public object Tag { get; set; }

        public string UserName { get; }

        public string Password { get; }

        public string ConnectionVpnType { get; set; }

        public bool ExitNodeConnection { get; set; }

        public bool ForceLocalAccessThroughExitNode { get; set; }

        public string AdapterName { get; set; }

        /// <summary>
        /// Starts as an empty array, so readers can enumerate it without a null check unless null
        /// is assigned later.
        /// </summary>
        public string[] DnsHosts { get; set; } = Array.Empty<string>();
    }

    public class AssignedIpInformation
    {
        public AssignedIpInformation(System.Net.IPAddress ipv4IpAddress, System.Net.IPAddress ipv6IpAddress)
        {
            Ipv4IpAddress = ipv4IpAddress;
            Ipv6IpAddress = ipv6IpAddress;
        }

        public System.Net.IPAddress Ipv4IpAddress { get; }

        public System.Net.IPAddress Ipv6IpAddress { get; }
    }
}
