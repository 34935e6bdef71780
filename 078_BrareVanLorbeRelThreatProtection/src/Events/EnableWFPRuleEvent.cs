/*
 * Declares a record with no members, so its type is its only content and any two instances compare
 * equal.
 */
namespace BrareVan.LorbeRel.ThreatProtection.Runner.Contracts.Events
{
    public record EnableWFPRuleEvent
    {
    }
}
