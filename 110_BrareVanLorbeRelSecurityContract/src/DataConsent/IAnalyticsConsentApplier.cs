namespace BrareVan.LorbeRel.Security.Contracts.DataConsent;

/// <summary>
/// A receiver of the analytics (not advertising) part of the data consent
/// </summary>
public interface IAnalyticsConsentApplier
{
    /// <summary>
    /// Apply a consent value and then notify any interested parties that the
    /// consent has changed.
    /// </summary>
    void ApplyConsent(DataConsent consent);
}
