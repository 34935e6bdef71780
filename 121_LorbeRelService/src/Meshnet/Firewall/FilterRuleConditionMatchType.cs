/*
 * Match kinds for a filter rule condition: Unknown as default, or Equal.
 */
#nullable disable
namespace LorbeRel.Service.Meshnet.Firewall
{
    internal enum FilterRuleConditionMatchType
    {
        Unknown,
        Equal,
    }
}
