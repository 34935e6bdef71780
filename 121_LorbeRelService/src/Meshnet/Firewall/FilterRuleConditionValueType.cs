/*
 * Value kinds for a filter rule condition: Unknown as default, or Blob.
 */
#nullable disable
namespace LorbeRel.Service.Meshnet.Firewall
{
    internal enum FilterRuleConditionValueType
    {
        Unknown,
        Blob,
    }
}
