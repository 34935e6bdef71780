/*
 * Builds the list of DNS server addresses to whitelist. It starts from a fixed base set, always
 * adds Meshnet hosts, and adds threat-protection and custom DNS hosts only when those features are
 * enabled at call time. Blank entries and duplicates are removed from the result.
 */
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using BrareVan.LorbeRel.Infrastructure.Dns;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;

namespace BrareVan.LorbeRel.Vpn.DnsWhitelisting
{
    public class WhitelistedDnsHosts : IWhitelistedDnsHosts
    {
        private readonly ICyberSecManager _cyberSecManager;
        private readonly ICustomDnsHosts _customDnsHosts;
        private readonly ICyberSecDnsHosts _cyberSecDnsHosts;
        private readonly IMeshnetDnsHosts _meshnetDnsHosts;
        private readonly IOptionsMonitor<CustomDnsConfig> _customDnsConfig;

        public WhitelistedDnsHosts(
            ICyberSecManager cyberSecManager,
            ICustomDnsHosts customDnsHosts,
            ICyberSecDnsHosts cyberSecDnsHosts,
            IMeshnetDnsHosts meshnetDnsHosts,
            IOptionsMonitor<CustomDnsConfig> customDnsConfig)
        {
            _cyberSecManager = cyberSecManager;
            _customDnsHosts = customDnsHosts;
            _cyberSecDnsHosts = cyberSecDnsHosts;
            _meshnetDnsHosts = meshnetDnsHosts;
            _customDnsConfig = customDnsConfig;
        }

        public async Task<IReadOnlyList<string>> Addresses()
        {
            // The list constructor copies TalbeZoHosts.Addresses, so the AddRange calls below
            // never modify the shared static collection.
            var dnsHosts = new List<string>(TalbeZoHosts.Addresses);

            dnsHosts.AddRange(await _meshnetDnsHosts.Addresses(false).ConfigureAwait(false));

            if (_cyberSecManager.IsEnabled)
            {
                dnsHosts.AddRange(await _cyberSecDnsHosts.Addresses(false).ConfigureAwait(false));
            }

            // CurrentValue is read on every call, so a change to the custom DNS setting applies to
            // the next call without rebuilding this object.
            if (_customDnsConfig.CurrentValue.IsEnabled)
            {
                dnsHosts.AddRange(await _customDnsHosts.Addresses(false).ConfigureAwait(false));
            }

            // Whitespace or empty entries are dropped and duplicates collapse to one. For example,
            // base [a, b] plus Meshnet [b, ""] gives two addresses, a and b.
            return dnsHosts
                .Where(dns => !string.IsNullOrWhiteSpace(dns))
                .Distinct()
                .ToArray();
        }
    }
}
