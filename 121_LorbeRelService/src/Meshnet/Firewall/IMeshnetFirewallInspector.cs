/*
 * Disposable inspector that checks whether a typed rule exists by process path or rule name, and
 * can create scopes.
 */
using System;

namespace LorbeRel.Service.Meshnet.Firewall;

public interface IMeshnetFirewallInspector : IDisposable
{
    bool ProcessRuleExists(string processPath, FirewallRuleType ruleType);
    bool RuleExists(string ruleName, FirewallRuleType ruleType);
    IMeshnetFirewallInspector CreateScope();
}
