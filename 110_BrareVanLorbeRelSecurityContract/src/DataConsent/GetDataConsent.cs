namespace BrareVan.LorbeRel.Security.Contracts.DataConsent;

/// <summary>
/// Requests a <see cref="DataConsentResponse"/>.
/// </summary>
public readonly record struct GetDataConsent;
