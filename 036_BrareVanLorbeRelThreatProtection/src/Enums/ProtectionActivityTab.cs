namespace BrareVan.LorbeRel.ThreatProtection.UI.Enums;

public enum ProtectionActivityTab
{
    AllThreats,
    RecommendedActions,
    MaliciousFiles,
    MaliciousWebsites,
    AdsAndTrackers,
}
