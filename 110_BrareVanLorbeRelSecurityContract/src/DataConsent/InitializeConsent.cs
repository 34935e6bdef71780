/*
 * Carries one DataConsent in an immutable record struct compared by value.
 */
namespace BrareVan.LorbeRel.Security.Contracts.DataConsent;

public readonly record struct InitializeConsent(DataConsent Consent);
