/*
 * Builds the array of filter conditions for a rule. Excluded ports come first, then the conditions
 * that FilteringConditions builds from the addresses.
 */
using System.Collections.Generic;
using System.Linq;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;
using BrareVan.Liberation.Network.FirewallV2.Engine.Conditions;
using BrareVan.Liberation.Network.Native;

namespace BrareVan.Liberation.Network.FirewallV2.Extensions;

internal static class FilteringEngineExtensions
{
    internal static WfpFilterCondition[] CreateIpFilterConditions(ushort[] excludePorts, string[] filterAddresses, bool isIpV6)
    {
        // Creates one port-not-equal condition per excluded port. With ports {53, 67}, the result
        // starts with two such conditions, and an empty array adds none.
        IEnumerable<WfpFilterCondition> portConditions = excludePorts.Select(port =>
            FilteringConditionMapping.CreateConditionPortNotEqual(true, port));

        IEnumerable<WfpFilterCondition> ipAddressConditions =
            FilteringConditions.CreateConditionsPortOrSubnet(isIpV6, true, filterAddresses);

        // The order in which the two sequences are added sets the order of the conditions in the
        // returned array.
        List<WfpFilterCondition> filterConditions = [];
        filterConditions.AddRange(portConditions);
        filterConditions.AddRange(ipAddressConditions);

        return filterConditions.ToArray();
    }
}
