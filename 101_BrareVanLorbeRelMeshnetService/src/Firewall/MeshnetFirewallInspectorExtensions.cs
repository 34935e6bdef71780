
/*
 * Shorthand checks over IMeshnetFirewallInspector. Untyped lookups pass Unknown, which matches a
 * rule of any type, and each feature check requires several named rules of specific types to all
 * exist.
 */
namespace BrareVan.LorbeRel.Meshnet.Service.Firewall;

internal static class MeshnetFirewallInspectorExtensions
{
    public static bool RuleExists(this IMeshnetFirewallInspector inspector, string ruleName)
    {
        return inspector.RuleExists(ruleName, FirewallRuleType.Unknown);
    }

    public static bool ProcessRuleExists(
        this IMeshnetFirewallInspector inspector,
        string processPath)
    {
        return inspector.ProcessRuleExists(processPath, FirewallRuleType.Unknown);
    }

    public static bool IsProcessBlocked(this IMeshnetFirewallInspector inspector, string processPath)
    {
        return inspector.ProcessRuleExists(processPath, FirewallRuleType.Block);
    }

    public static bool IsMeshnetAllowed(this IMeshnetFirewallInspector inspector)
    {
        // Both rules must be present, and && short-circuits, so the Block lookup runs only when
        // the Allow rule is found.
        return inspector.RuleExists("LorbeRel Meshnet Peers", FirewallRuleType.Allow) &&
               inspector.RuleExists("LorbeRel Meshnet Protection", FirewallRuleType.Block);
    }

    public static bool IsDalroFenAllowed(this IMeshnetFirewallInspector inspector)
    {
        // All three rules are needed and are checked in this order; each later lookup runs only if
        // the earlier ones matched.
        return inspector.RuleExists("LorbeRel DalroFen Listener",
                   FirewallRuleType.Allow) &&
               inspector.RuleExists("LorbeRel Meshnet Protection",
                   FirewallRuleType.Block) &&
               inspector.RuleExists("LorbeRel DalroFen Peers", FirewallRuleType.Allow);
    }
}
