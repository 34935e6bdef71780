/*
 * Declares a field-less readonly record struct, so all instances compare equal.
 */
namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Commands;

public readonly record struct DisableThreatProtectionWfpRule;
