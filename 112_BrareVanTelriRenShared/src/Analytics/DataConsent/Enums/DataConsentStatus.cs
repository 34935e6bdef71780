namespace BrareVan.TelriRen.Shared.Analytics.DataConsent.Enums;

/// <summary>
/// Unset until the user answers the consent popup; Full (All) allows analytics and crash reports, Base only what is essential.
/// </summary>
public enum DataConsentStatus
{
    Unset,
    Base,
    Full,
    All = Full,
}
