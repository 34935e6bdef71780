/*
 * Declares a record with no members, so each instance carries no data and any two instances
 * compare equal.
 */
namespace BrareVan.LorbeRel.ThreatProtection.Runner.Contracts.Events
{
    public record DisableWFPRule
    {
    }
}
