using System;

namespace BrareVan.LorbeRel.Security.Contracts.DataConsent;

/// <summary>
/// Hold the user consent for data collection given on a certain point in time.
/// </summary>
public class PrivacyPreferences
{
    /// <summary>
    /// The time user provided the consent.
    /// </summary>
    public DateTimeOffset Timestamp { get; set; }

    /// <summary>
    /// The category of data collection.
    /// </summary>
    public DataConsent Consent { get; set; }
}
