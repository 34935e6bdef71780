/*
 * Declares a second record with no members; its instances carry no data.
 */
namespace BrareVan.LorbeRel.ThreatProtection.Runner.Contracts.Events;

public record TpServiceStopEvent;
