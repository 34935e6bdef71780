namespace BrareVan.LorbeRel.Security.Contracts.DataConsent;

/// <summary>
/// Represents information about data consent.
/// </summary>
public readonly record struct DataConsentResponse(DataConsent Consent);
