using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using BrareVan.Liberation.Network.Firewall.WFP;
using BrareVan.Liberation.Network.Firewall.WFP.Engine;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;

namespace BrareVan.Liberation.Network.Firewall.WfpComponents;

/// <summary>
/// Keeps the WireGuard process on its chosen server: outbound UDP from the process to every other
/// listed server endpoint is blocked. Enabling again replaces the earlier blocks.
/// </summary>
internal class WireGuardRoamingPrevention : WfpComponentBase
{
    private readonly List<IWfpRuleIdentifier> _ruleIds = [];
    private readonly object _syncRoot = new();

    public WireGuardRoamingPrevention(FilteringEngine wfpEngine)
        : base(wfpEngine)
    {
    }

    public void Enable(string processImageFileName, string ruleName, IPEndPoint desiredServer, IEnumerable<IPEndPoint> blockServers)
    {
        lock (_syncRoot)
        {
            using var transaction = WfpEngine.BeginTransaction();
            DeleteFilters(transaction, _ruleIds);

            foreach (var server in blockServers.Where(server => !server.Equals(desiredServer)))
            {
                var ruleId = new WfpRuleIdentifier(ruleName);
                WfpEngine.AddFilter(transaction, ruleId, FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_NONE, false, output: true,
                    isIpV6: server.AddressFamily == AddressFamily.InterNetworkV6,
                    protocols: [(byte)ProtocolType.Udp],
                    remoteRules: [server.Address.ToString(), server.Port.ToString()],
                    processExecutables: [processImageFileName]);
                _ruleIds.Add(ruleId);
            }

            transaction.Success();
        }
    }

    public void Disable()
    {
        lock (_syncRoot)
        {
            using var transaction = WfpEngine.BeginTransaction();
            DeleteFilters(transaction, _ruleIds);
            transaction.Success();
        }
    }
}
