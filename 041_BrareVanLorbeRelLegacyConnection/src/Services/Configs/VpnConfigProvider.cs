/*
 * Looks up the IVpnConfig registered for a VPN technology, either by enum value or by its name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;

namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs;

internal class VpnConfigProvider(IEnumerable<IVpnConfig> vpnConfigs) : IVpnConfigProvider
{
    private readonly IEnumerable<IVpnConfig> _vpnConfigs = vpnConfigs;

    public IVpnConfig Get(VpnTechnology vpnTechnology)
    {
        // If several configs report the same technology, the first one in enumeration order wins.
        var vpnConfig = _vpnConfigs.FirstOrDefault(c => c.VpnTechnology == vpnTechnology);

        if (vpnConfig is null)
        {
            // The second argument is ArgumentException's parameter name, so the technology text
            // goes into ParamName, not into the message.
            throw new ArgumentException(
                "Cannot resolve VpnConfig",
                vpnTechnology.ToString());
        }

        return vpnConfig;
    }

    public IVpnConfig Get(string vpnTechnologyDescription)
    {
        // Matching ignores case, so "openvpn" resolves to OpenVpn. A numeric string also parses,
        // and if no config has that value, the enum overload throws.
        if (Enum.TryParse<VpnTechnology>(vpnTechnologyDescription, ignoreCase: true, out var vpnTechnology))
        {
            return Get(vpnTechnology);
        }

        throw new ArgumentException(
            "Cannot resolve VpnConfig",
            vpnTechnologyDescription);
    }
}
