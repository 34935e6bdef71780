/*
 * Holds the run state of thirteen Threat Protection features for data binding, along with three
 * group states and one overall state computed from them. Features change only through the internal
 * Set method, which routes a TpFeature to a private setter. Each setter goes through SetState,
 * which ignores unchanged values and otherwise raises PropertyChanged for the feature's group, the
 * overall state and the feature itself. Group and overall values are not stored: each read
 * recomputes them with AggregateStateValues, so a handler reading them during the change event
 * sees the new value.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ThreatProtection.Contracts;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;

public sealed class ThreatProtectionFeatureStates : INotifyPropertyChanged
{
    /// <summary>
    /// Backing fields for the thirteen feature states. They hold the enum's default value until Set
    /// is called, and after that only SetState writes them.
    /// </summary>
    private TpFeatureRunState _vulnerabilityScannerState;
    private TpFeatureRunState _malwareScannerState;
    private TpFeatureRunState _cloudBasedThreatScannerState;
    private TpFeatureRunState _maliciousWebsiteBlockerState;
    private TpFeatureRunState _scamAndFraudAlertState;
    private TpFeatureRunState _searchResultsSafetyIndicatorState;
    private TpFeatureRunState _cryptoWalletAddressCheckerState;
    private TpFeatureRunState _sessionHijackState;
    private TpFeatureRunState _emailProtectionState;
    private TpFeatureRunState _adBlockerState;
    private TpFeatureRunState _trackerBlockerState;
    private TpFeatureRunState _cookieBannerHiderState;
    private TpFeatureRunState _urlCleanerState;

    /// <summary>
    /// Raised with one property name per call, so a single real feature change raises it three
    /// times.
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Built from the three group states rather than from the features directly. Because
    /// aggregation ranks Running over Pending over Stopped, the result equals aggregating all
    /// thirteen features at once.
    /// </summary>
    public TpFeatureRunState ThreatProtectionState
        => AggregateStateValues(new[] { AntiMalwareState, AdvancedBrowsingProtectionState, AdAndTrackerBlockerState });

    public TpFeatureRunState AntiMalwareState
        => AggregateStateValues(new[] { VulnerabilityScannerState, MalwareScannerState, CloudBasedThreatScannerState });

    public TpFeatureRunState AdvancedBrowsingProtectionState
        => AggregateStateValues(new[]
        {
            MaliciousWebsiteBlockerState,
            ScamAndFraudAlertState,
            SearchResultsSafetyIndicatorState,
            CryptoWalletAddressCheckerState,
            SessionHijackState,
            EmailProtectionState
        });

    public TpFeatureRunState AdAndTrackerBlockerState
        => AggregateStateValues(new[] { AdBlockerState, TrackerBlockerState, CookieBannerHiderState, UrlCleanerState });

    /// <summary>
    /// Every feature property follows this pattern: a public getter, and a private setter that
    /// passes its group's name. That name must be the group aggregate that lists the feature, or
    /// bindings on the group won't refresh.
    /// </summary>
    public TpFeatureRunState VulnerabilityScannerState
    {
        get => _vulnerabilityScannerState;
        private set => SetState(ref _vulnerabilityScannerState, value, nameof(AntiMalwareState));
    }

    public TpFeatureRunState MalwareScannerState
    {
        get => _malwareScannerState;
        private set => SetState(ref _malwareScannerState, value, nameof(AntiMalwareState));
    }

    public TpFeatureRunState CloudBasedThreatScannerState
    {
        get => _cloudBasedThreatScannerState;
        private set => SetState(ref _cloudBasedThreatScannerState, value, nameof(AntiMalwareState));
    }

    public TpFeatureRunState MaliciousWebsiteBlockerState
    {
        get => _maliciousWebsiteBlockerState;
        private set => SetState(ref _maliciousWebsiteBlockerState, value, nameof(AdvancedBrowsingProtectionState));
    }

    public TpFeatureRunState ScamAndFraudAlertState
    {
        get => _scamAndFraudAlertState;
        private set => SetState(ref _scamAndFraudAlertState, value, nameof(AdvancedBrowsingProtectionState));
    }

    public TpFeatureRunState SearchResultsSafetyIndicatorState
    {
        get => _searchResultsSafetyIndicatorState;
        private set => SetState(ref _searchResultsSafetyIndicatorState, value, nameof(AdvancedBrowsingProtectionState));
    }

    public TpFeatureRunState CryptoWalletAddressCheckerState
    {
        get => _cryptoWalletAddressCheckerState;
        private set => SetState(ref _cryptoWalletAddressCheckerState, value, nameof(AdvancedBrowsingProtectionState));
    }

    public TpFeatureRunState SessionHijackState
    {
        get => _sessionHijackState;
        private set => SetState(ref _sessionHijackState, value, nameof(AdvancedBrowsingProtectionState));
    }

    public TpFeatureRunState EmailProtectionState
    {
        get => _emailProtectionState;
        private set => SetState(ref _emailProtectionState, value, nameof(AdvancedBrowsingProtectionState));
    }

    public TpFeatureRunState AdBlockerState
    {
        get => _adBlockerState;
        private set => SetState(ref _adBlockerState, value, nameof(AdAndTrackerBlockerState));
    }

    public TpFeatureRunState TrackerBlockerState
    {
        get => _trackerBlockerState;
        private set => SetState(ref _trackerBlockerState, value, nameof(AdAndTrackerBlockerState));
    }

    public TpFeatureRunState CookieBannerHiderState
    {
        get => _cookieBannerHiderState;
        private set => SetState(ref _cookieBannerHiderState, value, nameof(AdAndTrackerBlockerState));
    }

    public TpFeatureRunState UrlCleanerState
    {
        get => _urlCleanerState;
        private set => SetState(ref _urlCleanerState, value, nameof(AdAndTrackerBlockerState));
    }

    /// <summary>
    /// Uses the calling member's name when no name is passed. It is internal, so other code in the
    /// assembly can also force a refresh.
    /// </summary>
    internal void NotifyOfPropertyChange([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Routes the value to the matching private setter. A TpFeature value with no case here is
    /// ignored without error and changes nothing.
    /// </summary>
    internal void Set(TpFeature feature, TpFeatureRunState state)
    {
        switch (feature)
        {
            case TpFeature.VulnerabilityScanner:
                VulnerabilityScannerState = state;
                break;
            case TpFeature.MalwareScanner:
                MalwareScannerState = state;
                break;
            case TpFeature.CloudbasedThreatScanner:
                CloudBasedThreatScannerState = state;
                break;
            case TpFeature.MaliciousWebsiteBlocker:
                MaliciousWebsiteBlockerState = state;
                break;
            case TpFeature.ScamAndFraudAlert:
                ScamAndFraudAlertState = state;
                break;
            case TpFeature.SearchResultsSafetyIndicator:
                SearchResultsSafetyIndicatorState = state;
                break;
            case TpFeature.CryptoWalletAddressChecker:
                CryptoWalletAddressCheckerState = state;
                break;
            case TpFeature.SessionHijack:
                SessionHijackState = state;
                break;
            case TpFeature.EmailProtection:
                EmailProtectionState = state;
                break;
            case TpFeature.AdBlocker:
                AdBlockerState = state;
                break;
            case TpFeature.TrackerBlocker:
                TrackerBlockerState = state;
                break;
            case TpFeature.CookieBannerHider:
                CookieBannerHiderState = state;
                break;
            // The Cleaner feature is stored in UrlCleanerState.
            case TpFeature.Cleaner:
                UrlCleanerState = state;
                break;
        }
    }

    /// <summary>
    /// The compiler fills propertyName from the calling setter, which gives the feature property's
    /// own name.
    /// </summary>
    private void SetState(
        ref TpFeatureRunState field,
        TpFeatureRunState value,
        string groupPropertyName,
        [CallerMemberName] string? propertyName = null)
    {
        // An equal value returns early, so a repeated identical update, such as a resync after an
        // event, raises no events.
        if (field == value)
        {
            return;
        }

        field = value;
        // The field is written before any notification so handlers read the new value. The order
        // is group, then overall, then the feature itself.
        NotifyOfPropertyChange(groupPropertyName);
        NotifyOfPropertyChange(nameof(ThreatProtectionState));
        NotifyOfPropertyChange(propertyName);
    }

    /// <summary>
    /// Running wins over Pending, which wins over Stopped. For example, {Stopped, Pending, Running}
    /// gives Running and {Stopped, Pending, Stopped} gives Pending. Any value other than Running or
    /// Pending counts as Stopped.
    /// </summary>
    private static TpFeatureRunState AggregateStateValues(TpFeatureRunState[] states)
    {
        if (states.Contains(TpFeatureRunState.Running))
        {
            return TpFeatureRunState.Running;
        }

        return states.Contains(TpFeatureRunState.Pending)
            ? TpFeatureRunState.Pending
            : TpFeatureRunState.Stopped;
    }
}
