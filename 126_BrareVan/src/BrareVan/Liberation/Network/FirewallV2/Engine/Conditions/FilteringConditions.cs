/*
 * Turns caller-level rule inputs (protocol bytes, port or subnet strings, executable paths,
 * adapter LUIDs) into sequences of WFP filter conditions, delegating each single condition to
 * FilteringConditionMapping. A null input yields an empty sequence, so callers can Concat the
 * results without checks. The port/subnet and executable methods are iterators: parsing, app-ID
 * lookup and any exception happen only when the caller enumerates, as FilterAdder does with
 * ToArray.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace BrareVan.Liberation.Network.FirewallV2.Engine.Conditions;

using BrareVan.Liberation.Network.Native;

internal static class FilteringConditions
{
    internal static IEnumerable<WfpFilterCondition> CreateConditionsProtocol(IEnumerable<byte>? values)
    {
        return values?.Select(FilteringConditionMapping.CreateConditionProtocol) ?? Array.Empty<WfpFilterCondition>();
    }

    internal static IEnumerable<WfpFilterCondition> CreateConditionsPortOrSubnet(bool v6,
                                                                                 bool remote,
                                                                                 IEnumerable<string>? values)
    {
        if (values == null)
            yield break;

        foreach (var item in values)
        {
            // A string that parses as a ushort is always a port, and this check runs before any
            // address parse, so "443" becomes a port condition. "70000" fails here and falls
            // through to the address parsers.
            if (ushort.TryParse(item, out var port))
            {
                yield return FilteringConditionMapping.CreateConditionPort(remote, port);
            }
            else if (!v6 && Firewall.WFP.Code.Utils.TryParseAddressOrSubnetV4(item, out var address, out var mask))
            {
                yield return FilteringConditionMapping.CreateConditionSubnetV4(remote, address, mask);
            }
            else if (v6 && Firewall.WFP.Code.Utils.TryParseAddressOrSubnetV6(item, out var address6, out var prefix))
            {
                yield return FilteringConditionMapping.CreateConditionSubnetV6(remote, address6, prefix);
            }
            else
            {
                // Thrown during enumeration, not at the call, for a string that is neither a port
                // nor an address of the requested family, for example an IPv6 address when v6 is
                // false.
                throw new ArgumentOutOfRangeException(nameof(values));
            }
        }
    }

    /// <summary>
    /// Binds the app-ID lookup to WfpFilters.GetAppId; the overload below takes the lookup as a
    /// delegate.
    /// </summary>
    internal static IEnumerable<WfpFilterCondition> CreateConditionsExecutable(
        IEnumerable<string>? executablePaths,
        bool addOriginalAppIdCondition)
    {
        return CreateConditionsExecutable(executablePaths,
                                          addOriginalAppIdCondition,
                                          WfpFilters.GetAppId);
    }

    internal static IEnumerable<WfpFilterCondition> CreateConditionsExecutable(
        IEnumerable<string>? executablePaths,
        bool addOriginalAppIdCondition,
        Func<string, byte[]> getAppId)
    {
        // The paths are materialized once, at first enumeration, so the empty check and the loop
        // see the same items. With no paths nothing is yielded, not even the empty original-app-ID
        // condition.
        var paths = executablePaths?.ToArray() ?? Array.Empty<string>();
        if (paths.Length == 0)
            yield break;

        if (addOriginalAppIdCondition)
        {
            // This is emitted once, before the per-path conditions. WFP ORs conditions on the same
            // field, so the original app ID then matches either empty or one of the listed
            // executables' IDs; two paths give one empty condition plus two original-app-ID
            // conditions.
            yield return FilteringConditionMapping.CreateOriginalAppIdEmptyCondition();
        }

        foreach (var executablePath in paths)
        {
            // getAppId runs once per path, and its result feeds both the app-ID and the
            // original-app-ID condition.
            var appId = getAppId(executablePath);
            yield return FilteringConditionMapping.CreateConditionAppId(appId, false);
            if (addOriginalAppIdCondition)
            {
                yield return FilteringConditionMapping.CreateConditionAppId(appId, true);
            }
        }
    }

    [ExcludeFromCodeCoverage]
    internal static IEnumerable<WfpFilterCondition> CreateConditionsAdapterLuid(IEnumerable<ulong>? adapterLuids)
    {
        return adapterLuids?.Select(FilteringConditionMapping.CreateConditionAdapterLuid) ?? Array.Empty<WfpFilterCondition>();
    }
}
