/*
 * Converts Windows Filtering Platform filter structs from Vanara into the service's own
 * FirewallRule model. Each filter maps to its display name, a Block, Allow or Unknown type taken
 * from its action, and one converted condition per filter condition. A condition keeps only
 * equality matching and byte-blob values, whose bytes are read as text. Any other action, match
 * type or value type becomes Unknown, and its text is left empty, so conversion does not fail on
 * them.
 */
using System.Runtime.InteropServices;
using Vanara.PInvoke;

namespace LorbeRel.Service.Meshnet.Firewall;

internal static class FwpmFilter0Extensions
{
    internal static FirewallRule ToFirewallRule(this FwpUClnt.FWPM_FILTER0 rule)
    {
        return new FirewallRule
        {
            Name = rule.displayData.name ?? string.Empty,
            Type = rule.action.type switch
            {
                FwpUClnt.FWP_ACTION_TYPE.FWP_ACTION_BLOCK => FirewallRuleType.Block,
                FwpUClnt.FWP_ACTION_TYPE.FWP_ACTION_PERMIT => FirewallRuleType.Allow,
                _ => FirewallRuleType.Unknown
            },
            Conditions = rule.FilterConditions.Select(x => x.ToFirewallFilterRuleCondition()).ToArray()
        };
    }

    internal static FilterRuleCondition ToFirewallFilterRuleCondition(this FwpUClnt.FWPM_FILTER_CONDITION0 condition)
    {
        return new FilterRuleCondition
        {
            MatchType = condition.matchType switch
            {
                FwpUClnt.FWP_MATCH_TYPE.FWP_MATCH_EQUAL => FilterRuleConditionMatchType.Equal,
                _ => FilterRuleConditionMatchType.Unknown
            },
            Value = condition.conditionValue.ToFirewallFilterRuleConditionValue()
        };
    }

    internal static FilterRuleConditionValue ToFirewallFilterRuleConditionValue(this FwpUClnt.FWP_CONDITION_VALUE0 conditionValue)
    {
        var type = conditionValue.type switch
        {
            FwpUClnt.FWP_DATA_TYPE.FWP_BYTE_BLOB_TYPE => FilterRuleConditionValueType.Blob,
            _ => FilterRuleConditionValueType.Unknown
        };

        string data = type switch
        {
            FilterRuleConditionValueType.Blob => Marshal.PtrToStringAuto(conditionValue.byteBlob.Value.data) ?? string.Empty,
            _ => string.Empty
        };

        return new FilterRuleConditionValue
        {
            Type = type,
            Text = data
        };
    }
}
