namespace BrareVan.LorbeRel.Security.Contracts.DataConsent;

/// <summary>
/// Provide information to server services about consent for data collection.
/// </summary>
/// <param name="Agreement">The specification of data we're collecting and sharing.</param>
public readonly record struct SetDataConsent(PrivacyPreferences Agreement);
