using System.Collections.Generic;
using System.Net.Sockets;
using BrareVan.Liberation.Network.Firewall.WFP;
using BrareVan.Liberation.Network.Firewall.WFP.Engine;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;

namespace BrareVan.Liberation.Network.Firewall.WfpComponents;

/// <summary>
/// Permits inbound and outbound UDP (IPv4 and IPv6) for one executable under a rule name; enabling
/// the same rule name again replaces its filters.
/// </summary>
internal class UdpPortConfigurator : WfpComponentBase
{
    private readonly Dictionary<string, List<IWfpRuleIdentifier>> _ruleIds = new();
    private readonly object _syncRoot = new();

    public UdpPortConfigurator(FilteringEngine wfpEngine)
        : base(wfpEngine)
    {
    }

    public void EnableFirewallUdpPortsForSpecificExecutable(string processImageFileName, string ruleName, string groupName)
    {
        lock (_syncRoot)
        {
            using var transaction = WfpEngine.BeginTransaction();
            var ruleIds = GetRuleIds(ruleName);
            DeleteFilters(transaction, ruleIds);

            byte[] udp = [(byte)ProtocolType.Udp];
            string[] executable = [processImageFileName];
            foreach (var (output, isIpV6) in new[] { (false, false), (true, false), (false, true), (true, true) })
            {
                var ruleId = new WfpRuleIdentifier(ruleName, groupName);
                WfpEngine.AddFilter(transaction, ruleId, FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_NONE, true, output, isIpV6,
                    udp, processExecutables: executable);
                ruleIds.Add(ruleId);
            }

            transaction.Success();
        }
    }

    public void DeleteFirewallUdpPortsForSpecificExecutable(string ruleName)
    {
        lock (_syncRoot)
        {
            using var transaction = WfpEngine.BeginTransaction();
            DeleteFilters(transaction, GetRuleIds(ruleName));
            transaction.Success();
        }
    }

    private List<IWfpRuleIdentifier> GetRuleIds(string ruleName)
    {
        if (!_ruleIds.TryGetValue(ruleName, out var ruleIds))
        {
            _ruleIds[ruleName] = ruleIds = [];
        }

        return ruleIds;
    }
}
