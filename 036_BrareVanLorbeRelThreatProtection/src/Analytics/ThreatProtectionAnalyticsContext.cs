/*
 * Keeps threat protection values in the analytics context current: one value for whether
 * protection is running, with a metadata string of running features, and the user's preference
 * flags, with their own metadata string. The constructor subscribes to the feature states, the
 * settings manager and the pause timer's IsActive, and Dispose removes those same subscriptions.
 * Feature state changes rewrite the current state synchronously. Setting, pause and availability
 * changes queue a background preference report, except an auto-delete change, which re-reports
 * both parts. Preferences are written when the subscription check returns true, cleared when it
 * returns false if config allows, and left alone when the check throws. Each write group has its
 * own try/catch, so a failure is logged and never reaches the caller.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Services;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pause;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;
using ThreatProtection.Contracts;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Analytics;

/// <inheritdoc cref="IAnalyticsContext" />
public sealed class ThreatProtectionAnalyticsContext :
    IAnalyticsContext,
    IUserAnalyticsContext,
    IEventHandler<ThreatProtectionAvailabilityChanged>,
    IDisposable
{
    /// <summary>
    /// Context used by the event handlers and the background reports, which receive no context
    /// argument of their own.
    /// </summary>
    private readonly IBridaLiaContext _appContext;
    private readonly ThreatProtectionFeatureStates _threatProtectionFeatureStates;
    private readonly IThreatProtectionUserSettingsManager _settingsManager;
    private readonly IThreatProtectionAvailabilityCheck _availabilityCheck;
    private readonly IProPauseTimer _proPauseTimer;
    /// <summary>
    /// Read through CurrentValue each time clearing is considered, so a config change applies to
    /// the next clear without rebuilding this object.
    /// </summary>
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _threatProtectionFeatureConfig;
    private readonly ILogger<ThreatProtectionAnalyticsContext> _logger;

    public ThreatProtectionAnalyticsContext(
        IBridaLiaContext appContext,
        ThreatProtectionFeatureStates threatProtectionFeatureStates,
        IThreatProtectionUserSettingsManager settingsManager,
        IThreatProtectionAvailabilityCheck availabilityCheck,
        IProPauseTimer proPauseTimer,
        IOptionsMonitor<ThreatProtectionFeatureConfig> threatProtectionFeatureConfig,
        ILogger<ThreatProtectionAnalyticsContext> logger)
    {
        _appContext = appContext;
        _threatProtectionFeatureStates = threatProtectionFeatureStates;
        _settingsManager = settingsManager;
        _availabilityCheck = availabilityCheck;
        _proPauseTimer = proPauseTimer;
        _threatProtectionFeatureConfig = threatProtectionFeatureConfig;
        _logger = logger;

        // PropertyChangedEventManager uses the weak event pattern, and an empty property name
        // subscribes to changes of every property on the source.
        PropertyChangedEventManager.AddHandler(
            _threatProtectionFeatureStates,
            HandleThreatProtectionStateChanged,
            string.Empty);

        PropertyChangedEventManager.AddHandler(
            _settingsManager,
            HandleThreatProtectionUserSettingsChanged,
            string.Empty);

        // Only IsActive changes are delivered here, not other pause timer properties.
        PropertyChangedEventManager.AddHandler(
            _proPauseTimer,
            OnPauseTimerIsActiveChanged,
            nameof(IProPauseTimer.IsActive));
    }

    /// <inheritdoc />
    public async Task Set(IBridaLiaContext context)
    {
        // Current state is written synchronously first. The returned task completes only after the
        // subscription check and the preference writes finish.
        ReportCurrentState(context);
        await ReportUserPreferences(context).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public Task OnLogin(IBridaLiaContext context)
    {
        // Login and logout run the same full report as Set.
        return Set(context);
    }

    /// <inheritdoc />
    public Task OnLogout(IBridaLiaContext context)
    {
        return Set(context);
    }

    public Task Handle(
        ThreatProtectionAvailabilityChanged message,
        CancellationToken ct)
    {
        // Only preferences depend on availability, so the current state is not re-reported. The
        // returned task completes at once while the report runs in the background.
        ReportUserPreferencesWithSafeIgnore();
        return Task.CompletedTask;
    }

    internal void HandleThreatProtectionStateChanged(object sender, PropertyChangedEventArgs args)
    {
        // Runs on whichever thread raised PropertyChanged, before that raise returns.
        ReportCurrentState(_appContext);
    }

    internal Task ReportUserPreferenceAnalytics()
    {
        // Task.Run uses this overload to report against the stored context.
        return ReportUserPreferences(_appContext);
    }

    private void HandleThreatProtectionUserSettingsChanged(object sender, PropertyChangedEventArgs args)
    {
        // args may be null, which falls through to a preference-only report. Auto-delete feeds
        // both BuildCurrentStateMeta and BuildUserPreferencesMeta, so a change to it re-runs Set.
        // Other settings affect only preferences.
        if (args?.PropertyName == nameof(IThreatProtectionUserSettingsManager.AutoDeleteMaliciousFilesEnabled))
        {
            ReportAllWithSafeIgnore();
            return;
        }

        ReportUserPreferencesWithSafeIgnore();
    }

    private void OnPauseTimerIsActiveChanged(object sender, PropertyChangedEventArgs e)
    {
        ReportUserPreferencesWithSafeIgnore();
    }

    private void ReportUserPreferencesWithSafeIgnore()
    {
        // The report is not awaited, so the handler returns immediately. Two quick changes can
        // start overlapping reports. SafeIgnore is given the logger.
        Task.Run(ReportUserPreferenceAnalytics).SafeIgnore(_logger);
    }

    /// <summary>Re-reports the whole TP analytics context (settings change).</summary>
    private void ReportAllWithSafeIgnore()
    {
        Task.Run(() => Set(_appContext)).SafeIgnore(_logger);
    }

    private void ReportCurrentState(IBridaLiaContext appContext)
    {
        // The enabled value and the metadata are written in separate try blocks, so a failure in
        // the first does not stop the second.
        try
        {
            // Reported as enabled only when the overall state is exactly Normal.
            appContext.SetCurrentStateThreatprotectionEnabledValue(IsRunning(_threatProtectionFeatureStates.ThreatProtectionState));
        }
        catch (Exception x)
        {
            // The error is wrapped, stamped and logged but not rethrown, so Set and the event
            // handlers carry on.
            _logger.LogErrorReport(
                new ThreatProtectionAnalyticsCurrentStateException(
                    "Error while setting Threat Protection current state.",
                    x).StampStackTrace(), "Failed to set Threat Protection current state");
        }

        try
        {
            // Auto-delete is taken from user settings rather than from a feature run state.
            var autoDeleteEnabled = _settingsManager.AutoDeleteMaliciousFilesEnabled;
            appContext.SetCurrentStateThreatprotectionEnabledMeta(BuildCurrentStateMeta(autoDeleteEnabled));
        }
        catch (Exception x)
        {
            _logger.LogErrorReport(
                new ThreatProtectionAnalyticsMetadataException(
                    "Error while generating Threat Protection current state metadata.",
                    x).StampStackTrace(), "Failed to generate Threat Protection current state metadata");
        }
    }

    /// <summary>
    /// Tri-state result: null (the check failed) leaves the context unchanged, true writes the
    /// preferences, and false clears them.
    /// </summary>
    private async Task ReportUserPreferences(IBridaLiaContext appContext)
    {
        var hasValidSubscription = await ResolveThreatProtectionAvailability().ConfigureAwait(false);
        if (hasValidSubscription is null)
        {
            return;
        }

        if (hasValidSubscription.Value)
        {
            SetUserPreferences(appContext);
            return;
        }

        ClearUserPreferences(appContext);
    }

    private async Task<bool?> ResolveThreatProtectionAvailability()
    {
        try
        {
            // Exceptions are turned into null below, so a failed check leaves existing preferences
            // in place instead of clearing them.
            return await _availabilityCheck.HasValidSubscription().ConfigureAwait(false);
        }
        catch (Exception x)
        {
            _logger.LogErrorReport(
                new ThreatProtectionUserSettingsAnalyticsException(
                    "Error while resolving Threat Protection subscription.",
                    x).StampStackTrace(),
                "Failed to resolve Threat Protection subscription, leaving user preferences unchanged");
            return null;
        }
    }

    private void SetUserPreferences(IBridaLiaContext appContext)
    {
        try
        {
            // A pause overrides the setting. For example, ThreatProtectionFeatureEnabled true with
            // the pause timer active reports false, and it reports true again once IsActive turns
            // off.
            appContext.UserPreferencesThreatProtectionEnabled(
                _settingsManager.ThreatProtectionFeatureEnabled
                && !_proPauseTimer.IsActive);
        }
        catch (Exception x)
        {
            _logger.LogErrorReport(
                new ThreatProtectionUserSettingsAnalyticsException(
                    "Error while setting Threat Protection user preferences.",
                    x).StampStackTrace(), "Failed to set Threat Protection user preferences");
        }

        try
        {
            // Metadata has its own try block, so a failure here does not stop the per-feature
            // flags below.
            appContext.UserPreferencesThreatProtectionMeta(BuildUserPreferencesMeta());
        }
        catch (Exception x)
        {
            _logger.LogErrorReport(
                new ThreatProtectionUserSettingsAnalyticsMetadataException(
                    "Error while generating Threat Protection user preferences metadata.",
                    x).StampStackTrace(), "Failed to generate Threat Protection user preferences metadata");
        }

        // The six per-feature flags share one try block, so if one setter throws, the setters
        // after it are skipped for this report.
        try
        {
            appContext.SetFileMalwareProtectionEnabled(_settingsManager.MalwareScannerEnabled);
            appContext.SetDeepScanEnabled(_settingsManager.CloudBasedThreatScannerEnabled);
            appContext.SetWebMalwareProtectionEnabled(_settingsManager.MaliciousWebsiteBlockerEnabled);
            appContext.SetAdProtectionEnabled(_settingsManager.AdBlockerEnabled);
            appContext.SetTrackersProtectionEnabled(_settingsManager.TrackerBlockerEnabled);
            appContext.SetContextApplicationBridaliaConfigUserPreferencesCookieConsentHidingEnabledValue(
                _settingsManager.CookieBannerHiderEnabled);
        }
        catch (Exception x)
        {
            _logger.LogErrorReport(
                new ThreatProtectionUserSettingsAnalyticsException(
                    "Error while setting Threat Protection feature user preferences.",
                    x).StampStackTrace(), "Failed to set Threat Protection feature user preferences");
        }
    }

    private void ClearUserPreferences(IBridaLiaContext appContext)
    {
        // When clearing is disabled, an unsubscribed user keeps whatever preference values were
        // last reported.
        if (!_threatProtectionFeatureConfig.CurrentValue.IsAnalyticsContextClearingEnabled)
        {
            _logger.LogInformation(
                "Threat Protection analytics context clearing is disabled, user preferences left untouched");
            return;
        }

        // The eight unsets share one try block, so a throw leaves the remaining values set.
        try
        {
            appContext.UnsetUserPreferencesThreatprotectionEnabled();
            appContext.UnsetContextApplicationBridaliaConfigUserPreferencesThreatprotectionEnabledMeta();
            appContext.UnsetContextApplicationBridaliaConfigUserPreferencesFileMalwareProtectionEnabledValue();
            appContext.UnsetContextApplicationBridaliaConfigUserPreferencesDeepScanEnabledValue();
            appContext.UnsetContextApplicationBridaliaConfigUserPreferencesWebMalwareProtectionEnabledValue();
            appContext.UnsetContextApplicationBridaliaConfigUserPreferencesAdProtectionEnabledValue();
            appContext.UnsetContextApplicationBridaliaConfigUserPreferencesTrackersProtectionEnabledValue();
            appContext.UnsetContextApplicationBridaliaConfigUserPreferencesCookieConsentHidingEnabledValue();
        }
        catch (Exception x)
        {
            _logger.LogErrorReport(
                new ThreatProtectionUserSettingsAnalyticsException(
                    "Error while clearing Threat Protection user preferences.",
                    x).StampStackTrace(), "Failed to clear Threat Protection user preferences");
        }
    }

    /// <summary>
    /// Format is "Parent:Sub,Sub; " per running parent. For example, AntiMalware Normal,
    /// VulnerabilityScanner Normal, MalwareScanner not Normal, CloudBasedThreatScanner Normal and
    /// auto-delete on give
    /// "AntiMalware:VulnerabilityScanner,CloudBasedThreatScanner,MalwareAutoDelete; ".
    /// </summary>
    private string BuildCurrentStateMeta(bool autoDeleteEnabled)
    {
        // Read once because DoubleExtensionChecker reports the malware scanner's state rather than
        // a state of its own.
        var malwareScannerActive = IsRunning(_threatProtectionFeatureStates.MalwareScannerState);

        // The three groups are joined with no separator beyond each group's trailing "; ". If no
        // parent is running, the result is an empty string.
        return
            Group(
                IsRunning(_threatProtectionFeatureStates.AntiMalwareState),
                "AntiMalware",
                ("VulnerabilityScanner", IsRunning(_threatProtectionFeatureStates.VulnerabilityScannerState)),
                ("MalwareScanner", malwareScannerActive),
                ("DoubleExtensionChecker", malwareScannerActive),
                ("CloudBasedThreatScanner", IsRunning(_threatProtectionFeatureStates.CloudBasedThreatScannerState)),
                ("MalwareAutoDelete", autoDeleteEnabled)) +
            Group(
                IsRunning(_threatProtectionFeatureStates.AdvancedBrowsingProtectionState),
                "AdvancedBrowsingProtection",
                ("MaliciousWebsiteBlocker", IsRunning(_threatProtectionFeatureStates.MaliciousWebsiteBlockerState)),
                ("ScamFraudAlert", IsRunning(_threatProtectionFeatureStates.ScamAndFraudAlertState)),
                ("SearchResultsSafetyIndicator", IsRunning(_threatProtectionFeatureStates.SearchResultsSafetyIndicatorState)),
                ("CryptoWalletAddressChecker", IsRunning(_threatProtectionFeatureStates.CryptoWalletAddressCheckerState)),
                ("SessionHijack", IsRunning(_threatProtectionFeatureStates.SessionHijackState)),
                ("MailGuardian", IsRunning(_threatProtectionFeatureStates.EmailProtectionState))) +
            Group(
                IsRunning(_threatProtectionFeatureStates.AdAndTrackerBlockerState),
                "AdTrackerBlocker",
                ("AdBlocker", IsRunning(_threatProtectionFeatureStates.AdBlockerState)),
                ("TrackerBlocker", IsRunning(_threatProtectionFeatureStates.TrackerBlockerState)),
                ("URLCleaner", IsRunning(_threatProtectionFeatureStates.UrlCleanerState)),
                ("CookieBannerHider", IsRunning(_threatProtectionFeatureStates.CookieBannerHiderState)));
    }

    /// <summary>
    /// Unlike the current state, a group appears whenever any of its sub-settings is on, with no
    /// parent toggle. For example, only AdBlocker on gives "AdTrackerBlocker:AdBlocker; ".
    /// </summary>
    private string BuildUserPreferencesMeta()
    {
        const string malwareScanner = "MalwareScanner";

        return
            GroupIfAny(
                "AntiMalware",
                ("VulnerabilityScanner", _settingsManager.VulnerabilityScannerEnabled),
                (malwareScanner, _settingsManager.MalwareScannerEnabled),
                ("DoubleExtensionChecker", _settingsManager.MalwareScannerEnabled),
                ("CloudBasedThreatScanner", _settingsManager.CloudBasedThreatScannerEnabled),
                ("MalwareAutoDelete", _settingsManager.AutoDeleteMaliciousFilesEnabled)) +
            GroupIfAny(
                "AdvancedBrowsingProtection",
                ("MaliciousWebsiteBlocker", _settingsManager.MaliciousWebsiteBlockerEnabled),
                ("ScamFraudAlert", _settingsManager.ScamAndFraudAlertEnabled),
                ("SearchResultsSafetyIndicator", _settingsManager.SearchResultsSafetyIndicatorEnabled),
                ("CryptoWalletAddressChecker", _settingsManager.CryptoWalletAddressCheckerEnabled),
                ("SessionHijack", _settingsManager.HijackedSessionEnabled),
                ("MailGuardian", _settingsManager.EmailProtectionEnabled)) +
            GroupIfAny(
                "AdTrackerBlocker",
                ("AdBlocker", _settingsManager.AdBlockerEnabled),
                ("TrackerBlocker", _settingsManager.TrackerBlockerEnabled),
                ("URLCleaner", _settingsManager.UrlCleanerEnabled),
                ("CookieBannerHider", _settingsManager.CookieBannerHiderEnabled));
    }

    /// <summary>
    /// Any state other than Normal counts as not running.
    /// </summary>
    private static bool IsRunning(TpFeatureRunState state)
    {
        return state == TpFeatureRunState.Normal;
    }

    /// <summary>
    /// Sub-features are listed in argument order, and only the enabled ones appear. An included
    /// parent with none enabled still yields "Parent:; ". For example, Group(true,
    /// "AdTrackerBlocker", all false) returns "AdTrackerBlocker:; ".
    /// </summary>
    private static string Group(bool include, string parent, params (string Name, bool Enabled)[] subFeatures)
    {
        if (!include)
        {
            return string.Empty;
        }

        return parent + ":" + string.Join(",", subFeatures.Where(feature => feature.Enabled).Select(feature => feature.Name)) + "; ";
    }

    private static string GroupIfAny(string parent, params (string Name, bool Enabled)[] subFeatures)
    {
        // Including the group only when some sub-feature is enabled means this never yields the
        // empty "Parent:; " form.
        return Group(subFeatures.Any(feature => feature.Enabled), parent, subFeatures);
    }

    /// <summary>
    /// Each RemoveHandler must use the same source, handler and property name as its AddHandler in
    /// the constructor, or that subscription stays registered.
    /// </summary>
    public void Dispose()
    {
        PropertyChangedEventManager.RemoveHandler(
            _threatProtectionFeatureStates,
            HandleThreatProtectionStateChanged,
            string.Empty);

        PropertyChangedEventManager.RemoveHandler(
            _settingsManager,
            HandleThreatProtectionUserSettingsChanged,
            string.Empty);

        PropertyChangedEventManager.RemoveHandler(
            _proPauseTimer,
            OnPauseTimerIsActiveChanged,
            nameof(IProPauseTimer.IsActive));
    }
}
