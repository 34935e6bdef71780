/*
 * Immutable value types that describe one filter condition as a match type plus a value, which is
 * a type tag and text. FwpmFilter0Extensions fills them from native filter conditions, and
 * FirewallRule holds an array of them.
 */
using System.Diagnostics.CodeAnalysis;

namespace BrareVan.LorbeRel.Meshnet.Service.Firewall;

/// <summary>
/// The static filter condition
/// </summary>
[ExcludeFromCodeCoverage]
internal readonly struct FilterRuleCondition
{
    private readonly FilterRuleConditionMatchType _matchType;
    private readonly FilterRuleConditionValue _value;

    /// <summary>
    /// This constructor runs for new FilterRuleCondition() and object initializers, but not for
    /// default(FilterRuleCondition) or new array slots; in those cases Value.Text stays null.
    /// </summary>
    public FilterRuleCondition()
    {
        _matchType = FilterRuleConditionMatchType.Unknown;
        _value = FilterRuleConditionValue.Default;
    }

    public FilterRuleConditionMatchType MatchType
    {
        get => _matchType;
        init => _matchType = value;
    }

    public FilterRuleConditionValue Value
    {
        get => _value;
        init => _value = value;
    }
}

/// <summary>
/// The static filter condition value
/// </summary>
internal readonly struct FilterRuleConditionValue
{
    private readonly FilterRuleConditionValueType _type;
    private readonly string _text;

    public FilterRuleConditionValue()
    {
        _type = FilterRuleConditionValueType.Unknown;
        _text = string.Empty;
    }
    
    public FilterRuleConditionValueType Type
    {
        get => _type;
        init => _type = value;
    }

    public string Text
    {
        get => _text;
        init => _text = value;
    }

    public static FilterRuleConditionValue Default = new();
}
