using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using LorbeRel.Core.Interfaces.Settings;

namespace BrareVan.LorbeRel.Vpn.DnsWhitelisting;

/// <summary>
/// A list of DNS server addresses in one configuration section: "Dns:CyberSec" (the filtering DNS
/// of CyberSec), "Dns:Meshnet" (meshnet's name servers), "CustomDns:Hosts" (the user's own) or
/// "Dns:Default". The same list serves every kind of tunnel.
/// </summary>
public class ConfiguredDnsHosts(IConfiguration configuration, string section) : ICyberSecDnsHosts, ICustomDnsHosts, IMeshnetDnsHosts
{
    public Task<IReadOnlyList<string>> Addresses(bool isUclLibVpn) =>
        Task.FromResult<IReadOnlyList<string>>(configuration.GetSection(section).Get<string[]>() ?? []);
}
