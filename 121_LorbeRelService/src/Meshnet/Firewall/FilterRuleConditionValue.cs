/*
 * Immutable value that a rule condition compares against, holding its kind and its text.
 */
namespace LorbeRel.Service.Meshnet.Firewall;

internal readonly struct FilterRuleConditionValue
{
    /// <summary>
    /// Shared instance with Unknown type and empty text.
    /// </summary>
    public static FilterRuleConditionValue Default = new FilterRuleConditionValue();

    public FilterRuleConditionValue()
    {
    }

    public FilterRuleConditionValueType Type { get; init; } = FilterRuleConditionValueType.Unknown;
    public string Text { get; init; } = string.Empty;
}
