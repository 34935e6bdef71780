/*
 * Carries no data, so any two instances compare equal as records.
 */
namespace BrareVan.LorbeRel.Audit.Calculation;

public sealed record AuditCalculationsRequest;
