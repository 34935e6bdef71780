namespace BrareVan.LorbeRel.Security.Contracts.DataConsent;

/// <summary>
/// Intent for updating data consent.
/// </summary>
public readonly record struct ConsentChanged(DataConsent Consent);
