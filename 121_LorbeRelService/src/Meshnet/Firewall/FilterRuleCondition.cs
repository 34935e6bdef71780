/*
 * Immutable firewall rule condition holding its match type and compared value.
 */
namespace LorbeRel.Service.Meshnet.Firewall;

internal readonly struct FilterRuleCondition
{
    /// <summary>
    /// Calling this constructor applies the defaults below; default(FilterRuleCondition) skips
    /// them.
    /// </summary>
    public FilterRuleCondition()
    {
    }

    public FilterRuleConditionMatchType MatchType { get; init; } = FilterRuleConditionMatchType.Unknown;
    public FilterRuleConditionValue Value { get; init; } = FilterRuleConditionValue.Default;
}
