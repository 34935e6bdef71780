/*
 * Builds dictionaries of filter parameters keyed by short names, likely for logging or
 * diagnostics. Each longer overload calls the next shorter one and then adds its own keys, so all
 * three share one set of base entries. The arrays are stored as the same references that were
 * passed in.
 */
using System.Collections.Generic;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;
using BrareVan.Liberation.Network.Firewall.WFP;

namespace BrareVan.Liberation.Network.FirewallV2.Engine;

internal static class FilterParametersDump
{
    /// <summary>
    /// Base entries: the keys "ruleId", "flags" and "permit" hold the three arguments unchanged.
    /// </summary>
    internal static Dictionary<string, object> DumpParameters(IWfpRuleIdentifier ruleId, FWPM_FILTER_FLAGS flags, bool permit)
    {
        return new Dictionary<string, object>
        {
            ["ruleId"] = ruleId, ["flags"] = flags, ["permit"] = permit
        };
    }

    /// <summary>
    /// Adds "output", which holds isOutbound, and "v6", which holds isIpV6, to the base entries.
    /// </summary>
    internal static Dictionary<string, object> DumpParameters(IWfpRuleIdentifier ruleId, FWPM_FILTER_FLAGS flags, bool permit, bool isOutbound, bool isIpV6)
    {
        var parameters = DumpParameters(ruleId, flags, permit);
        parameters["output"] = isOutbound;
        parameters["v6"] = isIpV6;
        return parameters;
    }

    /// <summary>
    /// Adds the four array keys on top of the five earlier ones, giving nine entries in all.
    /// </summary>
    internal static Dictionary<string, object> DumpParameters(IWfpRuleIdentifier ruleId, FWPM_FILTER_FLAGS flags, bool permit, bool isOutbound,
        bool isIpV6, byte[] protocols, string[] localRules, string[] remoteRules, string[] processExecutables)
    {
        var parameters = DumpParameters(ruleId, flags, permit, isOutbound, isIpV6);
        parameters["protocols"] = protocols;
        parameters["localRules"] = localRules;
        parameters["remoteRules"] = remoteRules;
        parameters["processExecutables"] = processExecutables;
        return parameters;
    }
}
