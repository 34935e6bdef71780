/*
 * Shorthand checks on an inspector. The forms without a type pass Unknown, so a rule with any
 * action counts. The named checks require specific rule names, each with a specific action, and
 * every one of them must exist.
 */
namespace LorbeRel.Service.Meshnet.Firewall;

internal static class MeshnetFirewallInspectorExtensions
{
    public static bool RuleExists(this IMeshnetFirewallInspector inspector, string ruleName)
    {
        return inspector.RuleExists(ruleName, FirewallRuleType.Unknown);
    }

    public static bool ProcessRuleExists(this IMeshnetFirewallInspector inspector, string processPath)
    {
        return inspector.ProcessRuleExists(processPath, FirewallRuleType.Unknown);
    }

    public static bool IsProcessBlocked(this IMeshnetFirewallInspector inspector, string processPath)
    {
        return inspector.ProcessRuleExists(processPath, FirewallRuleType.Block);
    }

    public static bool IsMeshnetAllowed(this IMeshnetFirewallInspector inspector)
    {
        // Both the peers allow rule and the protection block rule must exist; && stops at the
        // first one that is missing.
        return inspector.RuleExists("LorbeRel Meshnet Peers", FirewallRuleType.Allow)
               && inspector.RuleExists("LorbeRel Meshnet Protection", FirewallRuleType.Block);
    }

    public static bool IsMelranexDropAllowed(this IMeshnetFirewallInspector inspector)
    {
        // MelranexDrop needs all three named rules; any one missing gives false.
        return inspector.RuleExists("LorbeRel MelranexDrop Listener", FirewallRuleType.Allow)
               && inspector.RuleExists("LorbeRel Meshnet Protection", FirewallRuleType.Block)
               && inspector.RuleExists("LorbeRel MelranexDrop Peers", FirewallRuleType.Allow);
    }
}
