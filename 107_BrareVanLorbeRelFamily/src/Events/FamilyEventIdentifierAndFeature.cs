/*
 * Identifiers for reported family events, plus the features whose on/off state is reported.
 */
namespace BrareVan.LorbeRel.Family.Events;

internal enum FamilyEventIdentifier
{
    MaliciousWebsiteBlocked,
    BlockedWebsiteOpened,
    ScamAlert,
    SessionHijacked,
    UnsafeEmailLink,
    MalwareRemoved,
    MalwareKept,
    ScanThreatsFound,
    VulnerableAppDetected,
    AdsAndTrackersBlocked
}

internal enum FamilyFeature
{
    Vpn,
    TpPro
}
