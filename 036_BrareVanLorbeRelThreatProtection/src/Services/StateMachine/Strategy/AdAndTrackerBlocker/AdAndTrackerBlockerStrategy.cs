using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Timers;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy.AdAndTrackerBlocker;

internal sealed class AdAndTrackerBlockerStrategy(
    AdBlockerStrategy adBlocker,
    TrackerBlockerStrategy trackerBlocker,
    CookieBannerHiderStrategy cookieBannerHider,
    UrlCleanerStrategy urlCleaner,
    IAdAndTrackerBlockerTimer timer) : ThreatProtectionSuperFeatureStrategy
{
    public override Task<bool> Execute(ExecuteAction value, ThreatProtectionFeatureTrigger callerOrigin) =>
        ExecuteOnFeatures(value, callerOrigin, (timer.IsRunning, timer.Start, timer.Stop),
            adBlocker, trackerBlocker, cookieBannerHider, urlCleaner);
}
