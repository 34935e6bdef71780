/*
 * Reads a ThreatProtectionFeatureStates instance: one helper checks whether all protection is off,
 * and the other copies the thirteen feature states into a TPStateSet.
 */
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using ThreatProtection.Contracts;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;

public static class ThreatProtectionFeatureStatesExtensions
{
    /// <summary>
    /// Returns false for a null instance. Otherwise it returns true only when no feature in any
    /// group is Running or Pending, since a group aggregate is Stopped only in that case.
    /// </summary>
    public static bool AllFeaturesStopped(this ThreatProtectionFeatureStates? projection)
    {
        return projection is not null
               && projection.AntiMalwareState == TpFeatureRunState.Stopped
               && projection.AdvancedBrowsingProtectionState == TpFeatureRunState.Stopped
               && projection.AdAndTrackerBlockerState == TpFeatureRunState.Stopped;
    }

    /// <summary>
    /// The arguments are positional, so their order decides which TPStateSet slot receives each
    /// feature's state.
    /// </summary>
    internal static TPStateSet ToStateSet(this ThreatProtectionFeatureStates projection)
    {
        return new TPStateSet(
            projection.VulnerabilityScannerState,
            projection.MalwareScannerState,
            projection.CloudBasedThreatScannerState,
            projection.MaliciousWebsiteBlockerState,
            projection.ScamAndFraudAlertState,
            projection.SearchResultsSafetyIndicatorState,
            projection.CryptoWalletAddressCheckerState,
            projection.SessionHijackState,
            projection.EmailProtectionState,
            projection.AdBlockerState,
            projection.TrackerBlockerState,
            projection.CookieBannerHiderState,
            projection.UrlCleanerState);
    }
}
