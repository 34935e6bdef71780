/*
 * Looks up the registered IVpnConfig for a VPN technology, given either as the enum or as its
 * name. The string overload parses the name and delegates to the enum overload, and both throw
 * ArgumentException when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrareVan.LorbeRel.Connection.Contracts.Enums;
using BrareVan.LorbeRel.Connection.Contracts.Interfaces;

namespace BrareVan.LorbeRel.Connection.Services.Configs;

internal class VpnConfigProvider : IVpnConfigProvider
{
    private readonly IEnumerable<IVpnConfig> _vpnConfigs;

    public VpnConfigProvider(IEnumerable<IVpnConfig> vpnConfigs)
    {
        _vpnConfigs = vpnConfigs;
    }

    public IVpnConfig Get(VpnTechnology vpnTechnology)
    {
        // If several configs report the same technology, the first in enumeration order wins, and
        // the sequence is enumerated again on every call.
        var vpnConfig = _vpnConfigs.FirstOrDefault(c => c.VpnTechnology == vpnTechnology);

        if (vpnConfig == null)
        {
            throw new ArgumentException("Cannot resolve VpnConfig", vpnTechnology.ToString());
        }

        return vpnConfig;
    }

    public IVpnConfig Get(string vpnTechnologyDescription)
    {
        // Matching ignores case. Enum.TryParse also accepts numeric strings, so an undefined
        // number still parses and only fails later, in the enum overload, if no config carries it.
        if (Enum.TryParse(vpnTechnologyDescription, ignoreCase: true, out VpnTechnology vpnTechnology))
        {
            return Get(vpnTechnology);
        }

        throw new ArgumentException("Cannot resolve VpnConfig", vpnTechnologyDescription);
    }
}
