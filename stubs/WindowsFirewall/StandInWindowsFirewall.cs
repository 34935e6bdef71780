// Stands in for the Windows Firewall COM server (HNetCfg.FwPolicy2 and HNetCfg.FWRule, Windows only) behind this
// folder's netfw interfaces: one rule set for the process, which every policy object shows, as the firewall shows
// the machine's. Remove takes out one rule of the name; Item fails with ERROR_FILE_NOT_FOUND for a missing name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using static Vanara.PInvoke.FirewallApi;

namespace BrareVan.Liberation.Network.Firewall.WindowsFirewallComponents;

internal static class StandInWindowsFirewall
{
    private const int ErrorFileNotFound = unchecked((int)0x80070002);
    private static readonly List<INetFwRule> RuleSet = [];

    /// <summary>The rules in force.</summary>
    public static INetFwRule[] Rules
    {
        get { lock (RuleSet) return [.. RuleSet]; }
    }

    public static object Create(string progId) => progId switch
    {
        "HNetCfg.FwPolicy2" => new Policy(),
        "HNetCfg.FWRule" => new Rule(),
        _ => throw new ApplicationException($"Unable to get type for `{progId}`"),
    };

    private sealed class Policy : INetFwPolicy2
    {
        public INetFwRules Rules { get; } = new RuleCollection();

        public void _VtblGap1_11() => throw new NotSupportedException();
    }

    private sealed class RuleCollection : INetFwRules
    {
        public int Count
        {
            get { lock (RuleSet) return RuleSet.Count; }
        }

        public void Add(INetFwRule rule)
        {
            lock (RuleSet) RuleSet.Add(rule);
        }

        public void Remove(string name)
        {
            lock (RuleSet)
            {
                var index = RuleSet.FindIndex(r => string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase));
                if (index >= 0) RuleSet.RemoveAt(index);
            }
        }

        public INetFwRule Item(string name) =>
            StandInWindowsFirewall.Rules.FirstOrDefault(r => string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase))
            ?? throw new COMException($"No rule named {name}", ErrorFileNotFound);

        public IEnumerator GetEnumerator() => StandInWindowsFirewall.Rules.GetEnumerator();
    }

    private sealed class Rule : INetFwRule
    {
        public string Name { get; set; } = null!;
        public string Description { get; set; } = null!;
        public string ApplicationName { get; set; } = null!;
        public string serviceName { get; set; } = null!;
        public int Protocol { get; set; }
        public string LocalPorts { get; set; } = null!;
        public string RemotePorts { get; set; } = null!;
        public string LocalAddresses { get; set; } = null!;
        public string RemoteAddresses { get; set; } = null!;
        public string IcmpTypesAndCodes { get; set; } = null!;
        public NET_FW_RULE_DIRECTION Direction { get; set; }
        public object Interfaces { get; set; } = null!;
        public string InterfaceTypes { get; set; } = null!;
        public bool Enabled { get; set; }
        public string Grouping { get; set; } = null!;
        public int Profiles { get; set; }
        public bool EdgeTraversal { get; set; }
        public NET_FW_ACTION Action { get; set; }
    }
}
