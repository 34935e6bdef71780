namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

/// <summary>
/// What started a threat protection feature change (the caller's origin).
/// </summary>
public enum ThreatProtectionFeatureTrigger
{
    NotSpecified,
    Auto,
    UI,
    UserAction,
    UserEvent,
    UserInteraction,
    UserInitiatedForPrimaryFeature,
    UserTurnOnFromAbp,
    Onboarding,
    Overview,
    LicenseExpired,
    PauseRequested,
    PeriodicSync,
    LaunchSync,
    BastetSwitch,
    PlansFeaturesList,
    AdAndTrackerBlockerFeaturesList,
    AdvancedBrowsingProtection,
    AdvancedBrowsingProtectionTab,
    CookieBannerHider,
    ScamAndFraudAlert,
}
