/*
 * Immutable summary of a firewall filter: its name, whether it blocks or allows, and its
 * conditions.
 */
namespace LorbeRel.Service.Meshnet.Firewall;

internal readonly struct FirewallRule
{
    public FirewallRule()
    {
    }

    public string Name { get; init; } = string.Empty;
    public FirewallRuleType Type { get; init; } = FirewallRuleType.Unknown;
    /// <summary>
    /// Starts as an empty array when the constructor runs.
    /// </summary>
    public FilterRuleCondition[] Conditions { get; init; } = Array.Empty<FilterRuleCondition>();
}
