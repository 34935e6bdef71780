namespace BrareVan.LorbeRel.Security.Contracts.DataConsent;

/// <summary>
/// Contains extensions for checking nature of data consent.
/// </summary>
public static class DataConsentExtensions
{
    /// <summary>
    /// Whether consent allows advertising.
    /// </summary>
    public static bool AllowsAdvertising(this DataConsent consent)
    {
        // Only All and Advertising allow advertising; Analytics and any other value, including
        // undefined ones, do not.
        return consent switch
        {
            DataConsent.All or DataConsent.Advertising => true,
            _ => false,
        };
    }

    /// <summary>
    /// Whether consent allows analytics.
    /// </summary>
    public static bool AllowsAnalytics(this DataConsent consent)
    {
        // Only All and Analytics allow analytics; Advertising alone does not grant it.
        return consent switch
        {
            DataConsent.All or DataConsent.Analytics => true,
            _ => false,
        };
    }
}
