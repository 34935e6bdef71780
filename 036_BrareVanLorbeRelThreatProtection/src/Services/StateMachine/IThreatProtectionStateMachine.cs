using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;

public interface IThreatProtectionStateMachine : INotifyPropertyChanged
{
    ThreatProtectionFeatureState AntiMalwareState { get; }
    ThreatProtectionFeatureState AdvancedBrowsingProtectionState { get; }
    ThreatProtectionFeatureState AdAndTrackerBlockerState { get; }
    ThreatProtectionFeatureState VulnerabilityScannerState { get; }
    ThreatProtectionFeatureState MalwareScannerState { get; }
    ThreatProtectionFeatureState CloudBasedThreatScannerState { get; }
    ThreatProtectionFeatureState MaliciousWebsiteBlockerState { get; }
    ThreatProtectionFeatureState ScamAndFraudAlertState { get; }
    ThreatProtectionFeatureState SearchResultsSafetyIndicatorState { get; }
    ThreatProtectionFeatureState CryptoWalletAddressCheckerState { get; }
    ThreatProtectionFeatureState SessionHijackState { get; }
    ThreatProtectionFeatureState EmailProtectionState { get; }
    ThreatProtectionFeatureState AdBlockerState { get; }
    ThreatProtectionFeatureState TrackerBlockerState { get; }
    ThreatProtectionFeatureState CookieBannerHiderState { get; }
    ThreatProtectionFeatureState UrlCleanerState { get; }
    TimeSpan AntiMalwarePauseDuration { get; set; }
    TimeSpan AdvancedBrowsingProtectionPauseDuration { get; set; }
    TimeSpan AdAndTrackerBlockerPauseDuration { get; set; }
    Task<bool> ExecuteStateChange(IThreatProtectionStateMachineAction featureAction, Strategy.ExecuteAction action, ThreatProtectionFeatureTrigger callerOrigin);
}
