namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.UserData;

/// <summary>
/// The signed-in user and the state of the subscriptions Threat Protection depends on.
/// </summary>
public sealed record ThreatProtectionUserContext(
    bool IsLoggedIn,
    bool HasValidThreatProtectionSubscription,
    bool HasExpiredThreatProtectionSubscription,
    bool HasValidVpnSubscription);
