/*
 * Contract for checking whether an allow or block rule exists for a process path or rule name.
 */
using System;

namespace BrareVan.LorbeRel.Meshnet.Service.Firewall;

public interface IMeshnetFirewallInspector : IDisposable
{
    bool ProcessRuleExists(string processPath, FirewallRuleType ruleType);

    bool RuleExists(string ruleName, FirewallRuleType ruleType);

    IMeshnetFirewallInspector CreateScope();
}
