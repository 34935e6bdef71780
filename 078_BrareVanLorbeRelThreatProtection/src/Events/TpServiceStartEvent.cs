/*
 * Declares a record with no members, so any two instances compare equal.
 */
namespace BrareVan.LorbeRel.ThreatProtection.Runner.Contracts.Events;

public record TpServiceStartEvent;
