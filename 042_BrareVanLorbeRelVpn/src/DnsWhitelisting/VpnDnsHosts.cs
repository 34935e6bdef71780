using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Vpn.DnsWhitelisting;

/// <summary>
/// The DNS servers a VPN connection sets: CyberSec's while CyberSec is on, else the user's custom
/// ones while custom DNS is on, else the default ones ("Dns:Default").
/// </summary>
public class VpnDnsHosts(ICyberSecManager cyberSec, ICyberSecDnsHosts cyberSecHosts, ICustomDnsHosts customHosts,
    IOptionsMonitor<CustomDnsConfig> customDnsConfig, IConfiguration configuration) : IDnsHosts
{
    public Task<IReadOnlyList<string>> Addresses(bool isUclLibVpn) =>
        cyberSec.IsEnabled ? cyberSecHosts.Addresses(isUclLibVpn)
        : customDnsConfig.CurrentValue.IsEnabled ? customHosts.Addresses(isUclLibVpn)
        : new ConfiguredDnsHosts(configuration, "Dns:Default").Addresses(isUclLibVpn);
}
