/*
 * Converts a native Windows Filtering Platform filter (FWPM_FILTER0) into a managed FirewallRule.
 * It copies the display name, maps the action to Block, Allow or Unknown, and translates every
 * filter condition. Only equal-match conditions and byte-blob values are understood; any other
 * condition is kept as Unknown with empty text. Strings are copied out, so the result holds no
 * pointers into native memory.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;

namespace BrareVan.LorbeRel.Meshnet.Service.Firewall;

/// <summary>
/// The static firewall rule extensions
/// </summary>
[ExcludeFromCodeCoverage]
internal static class FwpmFilter0Extensions
{
    /// <summary>
    /// A null display name gives an empty Name; otherwise name.Length UTF-16 characters are copied
    /// from native memory.
    /// </summary>
    internal static unsafe FirewallRule ToFirewallRule(this FWPM_FILTER0 rule) =>
        new FirewallRule
        {
            Name = rule.displayData.name.Value == null
                ? string.Empty
                : Marshal.PtrToStringUni((nint)rule.displayData.name.Value, rule.displayData.name.Length),
            Type = rule.action.type switch
            {
                FWP_ACTION_TYPE.FWP_ACTION_BLOCK => FirewallRuleType.Block,
                FWP_ACTION_TYPE.FWP_ACTION_PERMIT => FirewallRuleType.Allow,
                _ => FirewallRuleType.Unknown
            },
            Conditions = GetFilterConditions(rule)
        };

    private static unsafe FilterRuleCondition[] GetFilterConditions(FWPM_FILTER0 rule)
    {
        // The array length comes from numFilterConditions, so zero conditions give an empty array,
        // and filterCondition is read as a native array of that length.
        var conditions = new FilterRuleCondition[rule.numFilterConditions];
        for (var i = 0; i < rule.numFilterConditions; i++)
        {
            conditions[i] = ToFirewallFilterRuleCondition(rule.filterCondition[i]);
        }
        return conditions;
    }

    private static unsafe FilterRuleCondition ToFirewallFilterRuleCondition(this FWPM_FILTER_CONDITION0 condition)
    {
        var valueType = condition.conditionValue.type == FWP_DATA_TYPE.FWP_BYTE_BLOB_TYPE
            ? FilterRuleConditionValueType.Blob
            : FilterRuleConditionValueType.Unknown;

        // Depending on the FWP_DATA_TYPE of a conditionValue.type, 
        // the FWP_VALUE0 union represents different kind of data.
        var blob = condition.conditionValue.Anonymous.byteBlob;
        // Short-circuiting keeps the union's blob pointer from being dereferenced unless the type
        // is a byte blob. Size is counted in bytes and each UTF-16 char takes two, so a 12-byte
        // blob gives 6 chars; trailing NULs are then trimmed, turning "abcde\0" into "abcde".
        var blobValue = valueType == FilterRuleConditionValueType.Blob
                        && blob != null
                        && blob->data != null
            ? Marshal.PtrToStringUni((nint)blob->data, (int)blob->size / 2).TrimEnd('\0')
            : string.Empty;

        return new FilterRuleCondition
        {
            MatchType = condition.matchType switch
            {
                FWP_MATCH_TYPE.FWP_MATCH_EQUAL => FilterRuleConditionMatchType.Equal,
                _ => FilterRuleConditionMatchType.Unknown
            },
            Value = new()
            {
                Type = valueType,
                Text = blobValue
            }
        };
    }
}
