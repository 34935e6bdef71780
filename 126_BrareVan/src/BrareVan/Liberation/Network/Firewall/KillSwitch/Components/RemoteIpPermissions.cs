/*
 * Adds outbound-only permit filters for given remote IPv4 and IPv6 addresses, skipping a family
 * whose array is empty, and deletes them again by their fixed NonPersistent keys. Only flagless
 * filters are made here; this class has no persistent, boot-time or inbound variant.
 */
using System;
using System.Net;
using BrareVan.Liberation.Network.Firewall.WFP;
using static BrareVan.Liberation.Network.Firewall.KillSwitch.WfpConstantIdentifiers.KillSwitch;
using static BrareVan.Liberation.Network.Firewall.WFP.Engine.FilteringEngine;

#nullable enable

namespace BrareVan.Liberation.Network.Firewall.KillSwitch.Components;

internal class RemoteIpPermissions
{
    private readonly WFP.Engine.FilteringEngine _wfpEngine;

    public RemoteIpPermissions(WFP.Engine.FilteringEngine wfpEngine)
    {
        _wfpEngine = wfpEngine;
    }

    public void Enable(Transaction transaction, string ruleName, string ruleDescription, IPAddress[] remoteIPv4,
        IPAddress[] remoteIPv6)
    {
        const Vanara.PInvoke.FwpUClnt.FWPM_FILTER_FLAG flags =
            Vanara.PInvoke.FwpUClnt.FWPM_FILTER_FLAG.FWPM_FILTER_FLAG_NONE;

        // An empty array adds nothing for that family; for example, one IPv4 and no IPv6 addresses
        // gives one filter.
        if (remoteIPv4.Length > 0)
        {
            var maskV4 = Array.ConvertAll(remoteIPv4, ip => ip.ToString());
            var identifier = new WfpRuleIdentifier(ruleName, ruleDescription,
                WfpConstantIdentifiers.KillSwitch.RemoteIpPermissions.NonPersistent.ALE_AUTH_CONNECT_V4);
            _wfpEngine.AddFilterOutV4(transaction, identifier, flags, isPermit: true, remoteIps: maskV4);
        }

        if (remoteIPv6.Length > 0)
        {
            // For IPv6, ToString uses the compressed form and appends a scope id such as %3 when
            // the address has one.
            var maskV6 = Array.ConvertAll(remoteIPv6, ip => ip.ToString());
            var identifier = new WfpRuleIdentifier(ruleName, ruleDescription,
                WfpConstantIdentifiers.KillSwitch.RemoteIpPermissions.NonPersistent.ALE_AUTH_CONNECT_V6);
            _wfpEngine.AddFilterOutV6(transaction, identifier, flags, isPermit: true, remoteIps: maskV6);
        }
    }

    /// <summary>
    /// Deletes both keys, even if Enable skipped one family because its array was empty.
    /// </summary>
    public void Remove(Transaction transaction)
    {
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.RemoteIpPermissions.NonPersistent.ALE_AUTH_CONNECT_V4);
        _wfpEngine.DeleteFilter(transaction,
            WfpConstantIdentifiers.KillSwitch.RemoteIpPermissions.NonPersistent.ALE_AUTH_CONNECT_V6);
    }
}
