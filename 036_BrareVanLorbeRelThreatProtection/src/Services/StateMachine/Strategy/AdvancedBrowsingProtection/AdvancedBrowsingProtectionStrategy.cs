using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Timers;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy.AdvancedBrowsingProtection;

internal sealed class AdvancedBrowsingProtectionStrategy(
    MaliciousWebsiteBlockerStrategy maliciousWebsiteBlocker,
    ScamAndFraudAlertStrategy scamAndFraudAlert,
    SearchResultsSafetyIndicatorStrategy searchResultsSafetyIndicator,
    CryptoWalletAddressCheckerStrategy cryptoWalletAddressChecker,
    SessionHijackStrategy sessionHijack,
    EmailProtectionStrategy emailProtection,
    IAdvancedBrowsingProtectionTimer timer) : ThreatProtectionSuperFeatureStrategy
{
    public override Task<bool> Execute(ExecuteAction value, ThreatProtectionFeatureTrigger callerOrigin) =>
        ExecuteOnFeatures(value, callerOrigin, (timer.IsRunning, timer.Start, timer.Stop),
            maliciousWebsiteBlocker, scamAndFraudAlert, searchResultsSafetyIndicator, cryptoWalletAddressChecker, sessionHijack, emailProtection);
}
