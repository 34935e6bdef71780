/*
 * Keeps an in-memory copy of the user's Threat Protection toggles, serves the toggle getters from
 * it, and routes each setter through the cache, a change notification and the matching store.
 * Until the first write, the copy is refreshed from the options monitor on each EnsureInitialized
 * call. After OnAfterStartup it is also refreshed on every options change that differs from it.
 * The first write sets _cacheLeadsStore and drops the reload subscription, so later store changes
 * no longer reach the getters. Setters keep cross-toggle rules: turning the last protection off
 * switches the master toggle off, the demand resolver can refuse web protection, and enabling the
 * master can turn everything on. The auto-delete flag is tracked separately under its own lock and
 * follows the service settings until Dispose.
 */
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Shared;
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

/// <summary>
/// Projects the persisted Threat Protection settings and (via the
/// <see cref="PropertyChanged"/> pulse) lets consumers
/// discard their cached reads and re-query this manager.
/// </summary>
public class ThreatProtectionUserSettingsManager : IThreatProtectionUserSettingsManager, INotifyPropertyChanged, IAfterStartup, IDisposable
{
    /// <summary>
    /// Options for the user toggles. HydrateCache and CacheMatchesStore read its CurrentValue, and
    /// its OnChange callback drives ReseedFromStore while the cache still follows.
    /// </summary>
    private readonly IOptionsMonitor<Settings.ThreatProtectionSettings> _settings;
    /// <summary>
    /// Service-side options. This class reads only AutoDeleteMaliciousFilesEnabled from them, both
    /// as the getter's fallback and through the OnChange subscription.
    /// </summary>
    private readonly IOptionsMonitor<global::ThreatProtection.Contracts.ThreatProtectionSettings> _serviceSettings;
    /// <summary>
    /// Writer bound to one settings key and the "Service" prefix in the constructor. Only
    /// SetAutoDeleteMaliciousFilesEnabled writes through it.
    /// </summary>
    private readonly ISettings _serviceSettingsWriter;
    /// <summary>
    /// The three stores receive each toggle's value after the cache has been updated. The master
    /// toggle goes here, category toggles go to the web protection store and scanner toggles go to
    /// the anti-malware store.
    /// </summary>
    private readonly IThreatProtectionSettingsStore _settingsStore;
    private readonly IWebProtectionSettingsStore _webProtectionSettingsStore;
    private readonly IAntiMalwareSettingsStore _antiMalwareSettingsStore;
    /// <summary>
    /// Asked asynchronously whether the user accepted all demands. A false answer blocks turning
    /// web protection categories on while the master toggle is on.
    /// </summary>
    private readonly IThreatProtectionDemandResolver _demandResolver;
    /// <summary>
    /// Read on each call of SetCookieBannerHiderEnabled, so a config reload takes effect on the
    /// next enable request.
    /// </summary>
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _featureConfig;
    private readonly ILogger<ThreatProtectionUserSettingsManager> _logger;

    // Guarded by _initializationGate: the cached values, plus whether the cache has been written
    // to. Once it has, it leads the store; until then it keeps following IOptionsMonitor.
    private readonly ThreatProtectionSettings _cache;
    /// <summary>
    /// Serializes hydration, reseeding and the switch to cache-led mode, so a reseed cannot
    /// overwrite a value a setter has just taken the lead for.
    /// </summary>
    private readonly object _initializationGate;
    /// <summary>
    /// Volatile because EnsureInitialized reads it outside the lock as a fast path. Once true, it
    /// is never set back to false.
    /// </summary>
    private volatile bool _cacheLeadsStore;
    /// <summary>
    /// Options OnChange registration made in OnAfterStartup. StopFollowingStore clears and disposes
    /// it on the first write or on Dispose.
    /// </summary>
    private IDisposable? _reloadSubscription;

    // AutoDeleteMaliciousFilesEnabled is persisted under the service settings prefix; external
    // changes are picked up with an OnChange subscription.
    private readonly object _autoDeleteGate;
    /// <summary>
    /// Null until FollowAutoDeleteFromStore seeds it or a setter writes it. While it is null, the
    /// getter falls back to the service options' current value.
    /// </summary>
    private bool? _autoDeleteMaliciousFilesEnabled;
    private IDisposable? _autoDeleteSubscription;

    /// <summary>
    /// Only stores dependencies and builds the cache, the locks and the scoped writer. Nothing is
    /// read from the options until EnsureInitialized or OnAfterStartup runs.
    /// </summary>
    public ThreatProtectionUserSettingsManager(
        IThreatProtectionDemandResolver demandResolver,
        IOptionsMonitor<ThreatProtectionFeatureConfig> featureConfig,
        ILogger<ThreatProtectionUserSettingsManager> logger,
        IOptionsMonitor<Settings.ThreatProtectionSettings> settings,
        IOptionsMonitor<global::ThreatProtection.Contracts.ThreatProtectionSettings> serviceSettings,
        ISettings settingsWriter,
        IThreatProtectionSettingsStore settingsStore,
        IWebProtectionSettingsStore webProtectionSettingsStore,
        IAntiMalwareSettingsStore antiMalwareSettingsStore)
    {
        _settings = settings;
        _serviceSettings = serviceSettings;
        // The writer is created once here, so every auto-delete write goes to the same key and
        // prefix.
        _serviceSettingsWriter = settingsWriter.Create(
            (SettingsKey)"threatProtectionSettingsDb",
            new SettingsPrefix("Service"));
        _settingsStore = settingsStore;
        _webProtectionSettingsStore = webProtectionSettingsStore;
        _antiMalwareSettingsStore = antiMalwareSettingsStore;
        _demandResolver = demandResolver;
        _featureConfig = featureConfig;
        _logger = logger;
        // Getters return whatever a new ThreatProtectionSettings holds until HydrateCache first
        // copies the options in.
        _cache = new ThreatProtectionSettings();
        _initializationGate = new object();
        _autoDeleteGate = new object();
    }

    /// <summary>
    /// Raised with one property name for a single toggle, or with an empty name after a reseed or
    /// bulk change. By the INotifyPropertyChanged convention, an empty name means every property
    /// should be re-read. It can fire inside options change callbacks and after awaits that do not
    /// return to the caller's context.
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Order matters. The cache is hydrated first, then the reload subscription is attached, then
    /// ReseedFromStore runs once more so that an options change landing between hydration and
    /// subscription is not lost. The auto-delete subscription is set up last.
    /// </summary>
    public Task OnAfterStartup()
    {
        EnsureInitialized();

        _reloadSubscription = _settings.OnChange(_ => ReseedFromStore());
        ReseedFromStore();

        FollowAutoDeleteFromStore();

        return Task.CompletedTask;
    }

    /// <summary>
    /// Both registrations are swapped out with Interlocked.Exchange. A second Dispose, or one
    /// overlapping TakeLeadFromStore, therefore disposes each registration at most once.
    /// </summary>
    public void Dispose()
    {
        StopFollowingStore();
        Interlocked.Exchange(ref _autoDeleteSubscription, null)?.Dispose();
    }

    private void FollowAutoDeleteFromStore()
    {
        // Fires on any service setting change; OnAutoDeleteChangedInStore drops values it already holds.
        _autoDeleteSubscription = _serviceSettings.OnChange(
            s => OnAutoDeleteChangedInStore(s.AutoDeleteMaliciousFilesEnabled));

        // Seeding happens after subscribing. The ??= keeps a value already written by
        // SetAutoDeleteMaliciousFilesEnabled or by a callback that ran in between, instead of
        // overwriting it with an older read.
        lock (_autoDeleteGate)
        {
            _autoDeleteMaliciousFilesEnabled ??= _serviceSettings.CurrentValue.AutoDeleteMaliciousFilesEnabled;
        }
    }

    /// <summary>
    /// Runs from the service options callback. The equality check inside the lock drops values
    /// already held, for example a store report of the value this instance has just set, so
    /// listeners hear about each change once. The event is raised after the lock is released.
    /// </summary>
    private void OnAutoDeleteChangedInStore(bool value)
    {
        lock (_autoDeleteGate)
        {
            if (_autoDeleteMaliciousFilesEnabled == value)
            {
                return;
            }

            _autoDeleteMaliciousFilesEnabled = value;
        }

        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AutoDeleteMaliciousFilesEnabled)));
    }

    /// <summary>
    /// While the cache still follows, every call copies the current options into it again, not only
    /// the first call. After the first write it returns at once. The second check inside the lock
    /// covers a write that took the lead while this thread waited.
    /// </summary>
    public void EnsureInitialized()
    {
        if (_cacheLeadsStore)
        {
            return;
        }

        lock (_initializationGate)
        {
            if (_cacheLeadsStore)
            {
                return;
            }

            HydrateCache();
        }
    }

    /// <summary>
    /// Writing makes the cache the source of truth and stops following the store.
    /// </summary>
    private void TakeLeadFromStore()
    {
        // Setting the flag under the same lock as ReseedFromStore means a reseed either finishes
        // before the flag flips, or sees the flag and returns without touching the cache.
        lock (_initializationGate)
        {
            _cacheLeadsStore = true;
        }

        // From here on, options changes no longer reach ReseedFromStore.
        StopFollowingStore();
    }

    private void StopFollowingStore()
    {
        Interlocked.Exchange(ref _reloadSubscription, null)?.Dispose();
    }

    /// <summary>
    /// Runs from the options OnChange callback and once from OnAfterStartup. Nothing happens when
    /// the cache leads or already equals the options. Otherwise the cache is rehydrated, and an
    /// empty property name tells listeners to re-read every toggle; that event is raised outside
    /// the lock.
    /// </summary>
    private void ReseedFromStore()
    {
        lock (_initializationGate)
        {
            if (_cacheLeadsStore || CacheMatchesStore())
            {
                return;
            }

            HydrateCache();
        }

        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
    }

    /// <summary>
    /// Compares the same fourteen fields that HydrateCache copies. A new toggle has to be added to
    /// both methods before a reseed will pick up changes to it.
    /// </summary>
    private bool CacheMatchesStore()
    {
        ThreatProtectionSettings incoming = _settings.CurrentValue;

        return _cache.ThreatProtectionFeatureEnabled == incoming.ThreatProtectionFeatureEnabled
            && _cache.AntiMalware.FileProtectionEnabled == incoming.AntiMalware.FileProtectionEnabled
            && _cache.AntiMalware.FilesDeepScanEnabled == incoming.AntiMalware.FilesDeepScanEnabled
            && _cache.AntiMalware.VulnerabilityDetectionEnabled == incoming.AntiMalware.VulnerabilityDetectionEnabled
            && _cache.WebProtection.AdsCategoryEnabled == incoming.WebProtection.AdsCategoryEnabled
            && _cache.WebProtection.TrackerCategoryEnabled == incoming.WebProtection.TrackerCategoryEnabled
            && _cache.WebProtection.CookieBannerHiderCategoryEnabled == incoming.WebProtection.CookieBannerHiderCategoryEnabled
            && _cache.WebProtection.TrackingUrlsCategoryEnabled == incoming.WebProtection.TrackingUrlsCategoryEnabled
            && _cache.WebProtection.MalwareCategoryEnabled == incoming.WebProtection.MalwareCategoryEnabled
            && _cache.WebProtection.ScamDetectionCategoryEnabled == incoming.WebProtection.ScamDetectionCategoryEnabled
            && _cache.WebProtection.PreemptiveScanCategoryEnabled == incoming.WebProtection.PreemptiveScanCategoryEnabled
            && _cache.WebProtection.CryptoWalletAddressCheckerCategoryEnabled == incoming.WebProtection.CryptoWalletAddressCheckerCategoryEnabled
            && _cache.WebProtection.SessionHijackCategoryEnabled == incoming.WebProtection.SessionHijackCategoryEnabled
            && _cache.WebProtection.EmailProtectionCategoryEnabled == incoming.WebProtection.EmailProtectionCategoryEnabled;
    }

    /// <summary>
    /// Copies field by field into the existing _cache instance rather than replacing it, so the
    /// reference that the getters and AllSettingsAreOff read stays the same. Both callers hold
    /// _initializationGate while it runs.
    /// </summary>
    private void HydrateCache()
    {
        ThreatProtectionSettings incoming = _settings.CurrentValue;

        _cache.ThreatProtectionFeatureEnabled = incoming.ThreatProtectionFeatureEnabled;
        _cache.AntiMalware.FileProtectionEnabled = incoming.AntiMalware.FileProtectionEnabled;
        _cache.AntiMalware.FilesDeepScanEnabled = incoming.AntiMalware.FilesDeepScanEnabled;
        _cache.AntiMalware.VulnerabilityDetectionEnabled = incoming.AntiMalware.VulnerabilityDetectionEnabled;

        _cache.WebProtection.AdsCategoryEnabled = incoming.WebProtection.AdsCategoryEnabled;
        _cache.WebProtection.TrackerCategoryEnabled = incoming.WebProtection.TrackerCategoryEnabled;
        _cache.WebProtection.CookieBannerHiderCategoryEnabled = incoming.WebProtection.CookieBannerHiderCategoryEnabled;
        _cache.WebProtection.TrackingUrlsCategoryEnabled = incoming.WebProtection.TrackingUrlsCategoryEnabled;
        _cache.WebProtection.MalwareCategoryEnabled = incoming.WebProtection.MalwareCategoryEnabled;
        _cache.WebProtection.ScamDetectionCategoryEnabled = incoming.WebProtection.ScamDetectionCategoryEnabled;
        _cache.WebProtection.PreemptiveScanCategoryEnabled = incoming.WebProtection.PreemptiveScanCategoryEnabled;
        _cache.WebProtection.CryptoWalletAddressCheckerCategoryEnabled = incoming.WebProtection.CryptoWalletAddressCheckerCategoryEnabled;
        _cache.WebProtection.SessionHijackCategoryEnabled = incoming.WebProtection.SessionHijackCategoryEnabled;
        _cache.WebProtection.EmailProtectionCategoryEnabled = incoming.WebProtection.EmailProtectionCategoryEnabled;
    }

    /// <summary>
    /// The toggle getters read the cache without locking. Before EnsureInitialized or
    /// OnAfterStartup runs, they return the cache's initial values.
    /// </summary>
    public bool ThreatProtectionFeatureEnabled => _cache.ThreatProtectionFeatureEnabled;

    public bool MalwareScannerEnabled => _cache.AntiMalware.FileProtectionEnabled;

    public bool CloudBasedThreatScannerEnabled => _cache.AntiMalware.FilesDeepScanEnabled;

    public bool VulnerabilityScannerEnabled => _cache.AntiMalware.VulnerabilityDetectionEnabled;

    public bool AdBlockerEnabled => _cache.WebProtection.AdsCategoryEnabled;

    public bool TrackerBlockerEnabled => _cache.WebProtection.TrackerCategoryEnabled;

    public bool CookieBannerHiderEnabled => _cache.WebProtection.CookieBannerHiderCategoryEnabled;

    public bool UrlCleanerEnabled => _cache.WebProtection.TrackingUrlsCategoryEnabled;

    public bool MaliciousWebsiteBlockerEnabled => _cache.WebProtection.MalwareCategoryEnabled;

    public bool ScamAndFraudAlertEnabled => _cache.WebProtection.ScamDetectionCategoryEnabled;

    public bool HijackedSessionEnabled => _cache.WebProtection.SessionHijackCategoryEnabled;

    public bool SearchResultsSafetyIndicatorEnabled => _cache.WebProtection.PreemptiveScanCategoryEnabled;

    public bool EmailProtectionEnabled => _cache.WebProtection.EmailProtectionCategoryEnabled;

    public bool CryptoWalletAddressCheckerEnabled => _cache.WebProtection.CryptoWalletAddressCheckerCategoryEnabled;

    public bool AutoDeleteMaliciousFilesEnabled
    {
        get
        {
            lock (_autoDeleteGate)
            {
                // Prefers the locally tracked value, so a just-set flag is returned before the
                // store catches up. The fallback covers reads before OnAfterStartup.
                return _autoDeleteMaliciousFilesEnabled
                    ?? _serviceSettings.CurrentValue.AutoDeleteMaliciousFilesEnabled;
            }
        }
    }

    /// <summary>
    /// Enabling when every tracked protection is off first turns the set on, then consults the
    /// demand resolver; a refusal switches web protection off again. Worked case: master off, only
    /// the ad blocker on, demands refused, value true. Nothing is all-off, so there is no bulk
    /// enable. Web protection is on, so it is turned off. Now everything is off, so the previous
    /// false is written back and the method returns without saving true.
    /// </summary>
    public async Task SetThreatProtectionFeatureEnabled(bool value)
    {
        EnsureInitialized();

        // Captured before the cache is overwritten so it can be restored below.
        bool previous = _cache.ThreatProtectionFeatureEnabled;

        // Taking the lead before writing the cache keeps a concurrent reseed from overwriting the
        // new master value.
        TakeLeadFromStore();
        _cache.ThreatProtectionFeatureEnabled = value;

        // Second case: everything off, value true, demands refused. TurnOnAllSettings enables the
        // web and anti-malware toggles, and the web ones are then turned off again. The file and
        // vulnerability scanners stay on, so the master stays on and is saved below.
        if (value && AllSettingsAreOff())
        {
            await TurnOnAllSettings().ConfigureAwait(false);
        }

        if (value && IsWebProtectionEnabled()
            && !await _demandResolver.UserAcceptedAllDemands().ConfigureAwait(false))
        {
            await TurnOffWebProtectionSettings().ConfigureAwait(false);

            // Nothing is left on: restore the previous master switch state.
            if (AllSettingsAreOff())
            {
                // PersistOwnedToggles already wrote the master switch, so the old value is written
                // back to the store and listeners are told, letting a bound toggle snap back.
                _cache.ThreatProtectionFeatureEnabled = previous;
                await _settingsStore.SetThreatProtectionFeatureEnabled(previous).ConfigureAwait(false);
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ThreatProtectionFeatureEnabled)));
                return;
            }
        }

        // Switching the master off also turns deep scan off. That call is not awaited, and it may
        // itself save the master as off when nothing else is on.
        if (!value)
        {
            SetCloudBasedThreatScannerEnabled(false);
        }

        // When a bulk path ran above, PersistOwnedToggles has already written the master value
        // once, and this write repeats it along with the single-property notification.
        await Save(x => x.ThreatProtectionFeatureEnabled = value,
                nameof(ThreatProtectionFeatureEnabled),
                _settingsStore.SetThreatProtectionFeatureEnabled,
                value)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Sets the two anti-malware toggles that AllSettingsAreOff counts. When value is false, deep
    /// scan follows through SetMalwareScannerEnabled.
    /// </summary>
    public void SetAntiMalwareEnabled(bool value)
    {
        SetMalwareScannerEnabled(value);
        SetVulnerabilityScannerEnabled(value);
    }

    public void SetMalwareScannerEnabled(bool value)
    {
        // The save is not awaited: its task goes to SafeIgnore, so this method can return while
        // persistence is still running. Save updates the cache and notifies before any await, so
        // both are visible on return.
        SaveFeatureSetting(
                x => x.AntiMalware.FileProtectionEnabled = value,
                nameof(MalwareScannerEnabled),
                _antiMalwareSettingsStore.SetFileProtectionEnabled,
                value)
            .SafeIgnore(_logger);

        // Turning file protection off also turns deep scan off. Turning it on leaves deep scan
        // unchanged.
        if (!value)
        {
            SetCloudBasedThreatScannerEnabled(false);
        }
    }

    /// <summary>
    /// Deep scan is not among the toggles AllSettingsAreOff checks. Enabling it alone does not keep
    /// the master on, and disabling it can still switch the master off when everything else is off.
    /// </summary>
    public void SetCloudBasedThreatScannerEnabled(bool value)
    {
        SaveFeatureSetting(
                x => x.AntiMalware.FilesDeepScanEnabled = value,
                nameof(CloudBasedThreatScannerEnabled),
                _antiMalwareSettingsStore.SetFilesDeepScanEnabled,
                value)
            .SafeIgnore(_logger);
    }

    public void SetVulnerabilityScannerEnabled(bool value)
    {
        SaveFeatureSetting(
                x => x.AntiMalware.VulnerabilityDetectionEnabled = value,
                nameof(VulnerabilityScannerEnabled),
                _antiMalwareSettingsStore.SetVulnerabilityDetectionEnabled,
                value)
            .SafeIgnore(_logger);
    }

    /// <summary>
    /// The four calls run in sequence, and each can be refused on its own: by the demand check or,
    /// for the cookie banner hider, by the feature config. The group can therefore end up partly
    /// applied.
    /// </summary>
    public async Task SetAdAndTrackerBlockerEnabled(bool value)
    {
        await SetAdBlockerEnabled(value).ConfigureAwait(false);
        await SetTrackerBlockerScanner(value).ConfigureAwait(false);
        await SetCookieBannerHiderEnabled(value).ConfigureAwait(false);
        await SetUrlCleanerEnabled(value).ConfigureAwait(false);
    }

    public Task SetAdBlockerEnabled(bool value)
    {
        return SaveWebProtectionFeatureSetting(
            x => x.WebProtection.AdsCategoryEnabled = value,
            nameof(AdBlockerEnabled),
            _webProtectionSettingsStore.SetAdsCategoryEnabled,
            value);
    }

    public Task SetTrackerBlockerScanner(bool value)
    {
        return SaveWebProtectionFeatureSetting(
            x => x.WebProtection.TrackerCategoryEnabled = value,
            nameof(TrackerBlockerEnabled),
            _webProtectionSettingsStore.SetTrackerCategoryEnabled,
            value);
    }

    public Task SetCookieBannerHiderEnabled(bool value)
    {
        // An enable request is dropped silently while the feature config disables the hider, with
        // no cache change and no notification. Disabling always goes through.
        if (value && !_featureConfig.CurrentValue.IsCookieBannerHiderEnabled)
        {
            return Task.CompletedTask;
        }

        return SaveWebProtectionFeatureSetting(
            x => x.WebProtection.CookieBannerHiderCategoryEnabled = value,
            nameof(CookieBannerHiderEnabled),
            _webProtectionSettingsStore.SetCookieBannerHiderCategoryEnabled,
            value);
    }

    public Task SetUrlCleanerEnabled(bool value)
    {
        return SaveWebProtectionFeatureSetting(
            x => x.WebProtection.TrackingUrlsCategoryEnabled = value,
            nameof(UrlCleanerEnabled),
            _webProtectionSettingsStore.SetTrackingUrlsCategoryEnabled,
            value);
    }

    /// <summary>
    /// Same pattern as SetAdAndTrackerBlockerEnabled, applied to six browsing categories one after
    /// another, each with its own demand check.
    /// </summary>
    public async Task SetAdvancedBrowsingProtectionEnabled(bool value)
    {
        await SetMaliciousWebsiteBlockerEnabled(value).ConfigureAwait(false);
        await SetScamAndFraudAlertEnabled(value).ConfigureAwait(false);
        await SetHijackedSessionEnabled(value).ConfigureAwait(false);
        await SetSearchResultsSafetyIndicatorEnabled(value).ConfigureAwait(false);
        await SetEmailProtectionEnabled(value).ConfigureAwait(false);
        await SetCryptoWalletAddressCheckerEnabled(value).ConfigureAwait(false);
    }

    public Task SetMaliciousWebsiteBlockerEnabled(bool value)
    {
        return SaveWebProtectionFeatureSetting(
            x => x.WebProtection.MalwareCategoryEnabled = value,
            nameof(MaliciousWebsiteBlockerEnabled),
            _webProtectionSettingsStore.SetMalwareCategoryEnabled,
            value);
    }

    public Task SetScamAndFraudAlertEnabled(bool value)
    {
        return SaveWebProtectionFeatureSetting(
            x => x.WebProtection.ScamDetectionCategoryEnabled = value,
            nameof(ScamAndFraudAlertEnabled),
            _webProtectionSettingsStore.SetScamDetectionCategoryEnabled,
            value);
    }

    public Task SetHijackedSessionEnabled(bool value)
    {
        return SaveWebProtectionFeatureSetting(
            x => x.WebProtection.SessionHijackCategoryEnabled = value,
            nameof(HijackedSessionEnabled),
            _webProtectionSettingsStore.SetSessionHijackCategoryEnabled,
            value);
    }

    public Task SetSearchResultsSafetyIndicatorEnabled(bool value)
    {
        return SaveWebProtectionFeatureSetting(
            x => x.WebProtection.PreemptiveScanCategoryEnabled = value,
            nameof(SearchResultsSafetyIndicatorEnabled),
            _webProtectionSettingsStore.SetPreemptiveScanCategoryEnabled,
            value);
    }

    public Task SetEmailProtectionEnabled(bool value)
    {
        return SaveWebProtectionFeatureSetting(
            x => x.WebProtection.EmailProtectionCategoryEnabled = value,
            nameof(EmailProtectionEnabled),
            _webProtectionSettingsStore.SetEmailProtectionCategoryEnabled,
            value);
    }

    public Task SetCryptoWalletAddressCheckerEnabled(bool value)
    {
        return SaveWebProtectionFeatureSetting(
            x => x.WebProtection.CryptoWalletAddressCheckerCategoryEnabled = value,
            nameof(CryptoWalletAddressCheckerEnabled),
            _webProtectionSettingsStore.SetCryptoWalletAddressCheckerCategoryEnabled,
            value);
    }

    /// <summary>
    /// Updates the local value and notifies before the write completes, so the getter already
    /// returns the new value. If the store then reports the same value, OnAutoDeleteChangedInStore
    /// ignores it. This path neither takes the cache lead nor touches the master toggle.
    /// </summary>
    public Task SetAutoDeleteMaliciousFilesEnabled(bool value)
    {
        lock (_autoDeleteGate)
        {
            _autoDeleteMaliciousFilesEnabled = value;
        }

        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AutoDeleteMaliciousFilesEnabled)));

        return _serviceSettingsWriter.Write(
            nameof(global::ThreatProtection.Contracts.ThreatProtectionSettings.AutoDeleteMaliciousFilesEnabled),
            value);
    }

    /// <summary>
    /// Shared by the anti-malware setters and, after the demand check, by the web setters. It
    /// applies one toggle through Save, then switches the master off when that change left every
    /// tracked protection off. Example: with only the vulnerability scanner on,
    /// SetVulnerabilityScannerEnabled(false) saves false, AllSettingsAreOff becomes true, and a
    /// second Save writes the master as false with its own notification.
    /// </summary>
    private async Task SaveFeatureSetting(
        Action<ThreatProtectionSettings> setter,
        string propertyName,
        Func<bool, Task> persist,
        bool value)
    {
        // Without this call, the first write could take the lead over a cache never filled from
        // the options, freezing its initial values.
        EnsureInitialized();

        await Save(setter, propertyName, persist, value).ConfigureAwait(false);

        if (AllSettingsAreOff())
        {
            await Save(x => x.ThreatProtectionFeatureEnabled = false,
                nameof(ThreatProtectionFeatureEnabled),
                _settingsStore.SetThreatProtectionFeatureEnabled,
                false).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// A refused enable raises PropertyChanged for the property without changing the cache, so a
    /// bound control re-reads the old value and snaps back. When the master is off, enabling skips
    /// the demand check, and disabling is never checked.
    /// </summary>
    private async Task SaveWebProtectionFeatureSetting(
        Action<ThreatProtectionSettings> setter,
        string propertyName,
        Func<bool, Task> persist,
        bool value)
    {
        EnsureInitialized();

        if (value && ThreatProtectionFeatureEnabled
            && !await _demandResolver.UserAcceptedAllDemands().ConfigureAwait(false))
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return;
        }

        await SaveFeatureSetting(setter, propertyName, persist, value).ConfigureAwait(false);
    }

    private Task Save(
        Action<ThreatProtectionSettings> setter,
        string propertyName,
        Func<bool, Task> persist,
        bool value)
    {
        // Order: take the lead, mutate, notify, then start persisting. Taking the lead first keeps
        // ReseedFromStore from copying older options over the new value. Because notification
        // comes before persistence, listeners see the change whatever the store write does
        // afterwards. The returned task is the store's own.
        TakeLeadFromStore();
        setter(_cache);
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        return persist(value);
    }

    /// <summary>
    /// Counts twelve toggles: the ten web categories plus file protection and vulnerability
    /// detection. The master toggle and deep scan are ignored. A null cache or null section yields
    /// false, so neither triggers a master switch-off or a bulk enable.
    /// </summary>
    private bool AllSettingsAreOff()
    {
        ThreatProtectionSettings current = _cache;
        if (current is null)
        {
            return false;
        }

        WebProtectionSettings webProtection = current.WebProtection;
        AntiMalwareSettings antiMalware = current.AntiMalware;

        return webProtection is not null &&
               antiMalware is not null &&
               !webProtection.AdsCategoryEnabled &&
               !webProtection.TrackerCategoryEnabled &&
               !webProtection.CookieBannerHiderCategoryEnabled &&
               !webProtection.TrackingUrlsCategoryEnabled &&
               !webProtection.MalwareCategoryEnabled &&
               !webProtection.ScamDetectionCategoryEnabled &&
               !webProtection.SessionHijackCategoryEnabled &&
               !webProtection.PreemptiveScanCategoryEnabled &&
               !webProtection.EmailProtectionCategoryEnabled &&
               !webProtection.CryptoWalletAddressCheckerCategoryEnabled &&
               !antiMalware.FileProtectionEnabled &&
               !antiMalware.VulnerabilityDetectionEnabled;
    }

    private bool IsWebProtectionEnabled()
    {
        // Reads through the public getters, so it reflects the cache. It is true when at least one
        // of the ten web categories is on.
        return AdBlockerEnabled ||
               TrackerBlockerEnabled ||
               CookieBannerHiderEnabled ||
               UrlCleanerEnabled ||
               MaliciousWebsiteBlockerEnabled ||
               ScamAndFraudAlertEnabled ||
               HijackedSessionEnabled ||
               SearchResultsSafetyIndicatorEnabled ||
               EmailProtectionEnabled ||
               CryptoWalletAddressCheckerEnabled;
    }

    /// <summary>
    /// Clears all ten web categories in the cache, sends one all-properties notification, then
    /// persists every toggle, including the current master value. It relies on the caller having
    /// already taken the lead, as SetThreatProtectionFeatureEnabled does.
    /// </summary>
    private Task TurnOffWebProtectionSettings()
    {
        _cache.WebProtection.AdsCategoryEnabled = false;
        _cache.WebProtection.TrackerCategoryEnabled = false;
        _cache.WebProtection.CookieBannerHiderCategoryEnabled = false;
        _cache.WebProtection.TrackingUrlsCategoryEnabled = false;
        _cache.WebProtection.MalwareCategoryEnabled = false;
        _cache.WebProtection.ScamDetectionCategoryEnabled = false;
        _cache.WebProtection.SessionHijackCategoryEnabled = false;
        _cache.WebProtection.PreemptiveScanCategoryEnabled = false;
        _cache.WebProtection.EmailProtectionCategoryEnabled = false;
        _cache.WebProtection.CryptoWalletAddressCheckerCategoryEnabled = false;

        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));

        return PersistOwnedToggles();
    }

    /// <summary>
    /// Enables nine web categories and the file and vulnerability scanners. The cookie banner hider
    /// and deep scan keep their current values. Like TurnOffWebProtectionSettings, it expects the
    /// lead to be taken already and persists every toggle.
    /// </summary>
    private Task TurnOnAllSettings()
    {
        _cache.WebProtection.AdsCategoryEnabled = true;
        _cache.WebProtection.TrackerCategoryEnabled = true;
        _cache.WebProtection.TrackingUrlsCategoryEnabled = true;
        _cache.WebProtection.MalwareCategoryEnabled = true;
        _cache.WebProtection.ScamDetectionCategoryEnabled = true;
        _cache.WebProtection.SessionHijackCategoryEnabled = true;
        _cache.WebProtection.PreemptiveScanCategoryEnabled = true;
        _cache.WebProtection.EmailProtectionCategoryEnabled = true;
        _cache.WebProtection.CryptoWalletAddressCheckerCategoryEnabled = true;

        _cache.AntiMalware.FileProtectionEnabled = true;
        _cache.AntiMalware.VulnerabilityDetectionEnabled = true;

        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));

        return PersistOwnedToggles();
    }

    /// <summary>
    /// Writes all fourteen cached values one store call at a time: master first, then anti-malware,
    /// then web categories. Each call is awaited, so a failing write stops the ones after it.
    /// Whatever the cache holds when each line runs is what gets written.
    /// </summary>
    private async Task PersistOwnedToggles()
    {
        await _settingsStore.SetThreatProtectionFeatureEnabled(_cache.ThreatProtectionFeatureEnabled).ConfigureAwait(false);

        await _antiMalwareSettingsStore.SetFileProtectionEnabled(_cache.AntiMalware.FileProtectionEnabled).ConfigureAwait(false);
        await _antiMalwareSettingsStore.SetFilesDeepScanEnabled(_cache.AntiMalware.FilesDeepScanEnabled).ConfigureAwait(false);
        await _antiMalwareSettingsStore.SetVulnerabilityDetectionEnabled(_cache.AntiMalware.VulnerabilityDetectionEnabled).ConfigureAwait(false);

        await _webProtectionSettingsStore.SetAdsCategoryEnabled(_cache.WebProtection.AdsCategoryEnabled).ConfigureAwait(false);
        await _webProtectionSettingsStore.SetTrackerCategoryEnabled(_cache.WebProtection.TrackerCategoryEnabled).ConfigureAwait(false);
        await _webProtectionSettingsStore.SetCookieBannerHiderCategoryEnabled(_cache.WebProtection.CookieBannerHiderCategoryEnabled).ConfigureAwait(false);
        await _webProtectionSettingsStore.SetTrackingUrlsCategoryEnabled(_cache.WebProtection.TrackingUrlsCategoryEnabled).ConfigureAwait(false);
        await _webProtectionSettingsStore.SetMalwareCategoryEnabled(_cache.WebProtection.MalwareCategoryEnabled).ConfigureAwait(false);
        await _webProtectionSettingsStore.SetScamDetectionCategoryEnabled(_cache.WebProtection.ScamDetectionCategoryEnabled).ConfigureAwait(false);
        await _webProtectionSettingsStore.SetPreemptiveScanCategoryEnabled(_cache.WebProtection.PreemptiveScanCategoryEnabled).ConfigureAwait(false);
        await _webProtectionSettingsStore.SetCryptoWalletAddressCheckerCategoryEnabled(_cache.WebProtection.CryptoWalletAddressCheckerCategoryEnabled).ConfigureAwait(false);
        await _webProtectionSettingsStore.SetSessionHijackCategoryEnabled(_cache.WebProtection.SessionHijackCategoryEnabled).ConfigureAwait(false);
        await _webProtectionSettingsStore.SetEmailProtectionCategoryEnabled(_cache.WebProtection.EmailProtectionCategoryEnabled).ConfigureAwait(false);
    }
}
