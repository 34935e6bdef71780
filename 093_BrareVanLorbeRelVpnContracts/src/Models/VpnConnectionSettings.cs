/*
 * Immutable bundle of what a VPN connect needs: the target server, the DNS host lists, the
 * protocol, the credential set and the login. Being a readonly struct fixes only the references,
 * so copies share the same arrays and SecureString, and array contents can still change through
 * any copy. A default instance leaves every reference null.
 */
using System.Security;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Vpn.Contracts.Models;

public readonly struct VpnConnectionSettings
{
    public VpnConnectionSettings(ServerDescription serverDescription,
        string[] dnsHosts,
        string[] whitelistedDnsHosts,
        VpnProtocol vpnProtocol,
        VpnCredentials[] vpnConnectionCredentials,
        string userName,
        SecureString password)
    {
        ServerDescription = serverDescription;
        DnsHosts = dnsHosts;
        WhitelistedDnsHosts = whitelistedDnsHosts;
        VpnProtocol = vpnProtocol;
        UserName = userName;
        Password = password;
        VpnConnectionCredentials = vpnConnectionCredentials;
    }

    public ServerDescription ServerDescription { get; }

    public string[] DnsHosts { get; }
    
    public string[] WhitelistedDnsHosts { get; }

    public VpnProtocol VpnProtocol { get; }

    public string UserName { get; }

    /// <summary>
    /// The SecureString is stored as given, neither copied nor disposed here, so its owner must
    /// keep it alive while settings are in use.
    /// </summary>
    public SecureString Password { get; }

    public VpnCredentials[] VpnConnectionCredentials { get; }
}
