namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

public enum ReferrerDetailsPopupKind
{
    AdAndTrackerBlocker,
    AdvancedBrowsingProtection,
    ScamAndFraudAlert,
}
