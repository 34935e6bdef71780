/*
 * Enums that classify a filter rule condition's value kind and comparison.
 */
namespace BrareVan.LorbeRel.Meshnet.Service.Firewall;

internal enum FilterRuleConditionValueType
{
    Unknown,
    Blob
}

internal enum FilterRuleConditionMatchType
{
    Unknown,
    Equal
}
