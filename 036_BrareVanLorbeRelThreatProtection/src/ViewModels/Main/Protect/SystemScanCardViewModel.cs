/*
 * Drives the system scan card. While the card is active, each scan-service property change copies
 * State, rebuilds ScanningText and re-evaluates whether Stop can run. UpdateAvailability decides,
 * when called, whether the card is available, based on the config flag, the country list and the
 * subscriptions. Scan Now runs the prerequisite check, then starts the scan and reports a failed
 * start; Stop Scan asks the service to stop.
 */
using System.Threading.Tasks;
using System;
using ThreatProtection.Contracts.FileProtection;
using System.ComponentModel;
using System.Linq;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using System.Threading;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan;
using BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan.Prerequisites;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect;

public sealed class SystemScanCardViewModel : Screen
{
    private readonly ISystemScanService _systemScanService;
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly IThreatProtectionAvailabilityCheck _availabilityCheck;
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _featureConfig;
    private readonly ISystemScanInProgressNotifier _inProgressNotifier;
    private readonly ISystemScanPrerequisite _prerequisites;
    private readonly ISystemScanStartFailureNotifier _startFailureNotifier;
    private readonly IUserCountryProvider _userCountryProvider;

    private const string AllCountries = "All";
    /// <summary>
    /// The wait limit passed to the country provider; it is used only when the country list has
    /// entries but no "All".
    /// </summary>
    private static readonly TimeSpan _userCountryWaitTimeout = TimeSpan.FromSeconds(3);

    /// <summary>
    /// Raises IsScanActive as well as State, because IsScanActive is derived from State.
    /// </summary>
    public SystemScanState State
    {
        get => field;
        private set
        {
            if (field != value)
            {
                field = value;
                NotifyOfPropertyChange(nameof(IsScanActive));
                NotifyOfPropertyChange(nameof(State));
            }
        }
    }

    public bool IsScanActive => State != SystemScanState.Idle;

    public string ScanningText
    {
        get;
        private set
        {
            if (!string.Equals(field, value, StringComparison.Ordinal))
            {
                field = value;
                NotifyOfPropertyChange(nameof(ScanningText));
            }
        }
    } = string.Empty;

    public bool IsAvailable
    {
        get;
        private set
        {
            if (field != value)
            {
                field = value;
                NotifyOfPropertyChange(nameof(IsAvailable));
            }
        }
    }

    public bool IsDeprecated
    {
        get;
        set
        {
            if (field != value)
            {
                field = value;
                NotifyOfPropertyChange(nameof(IsDeprecated));
            }
        }
    }

    public IAsyncRelayCommand ScanNowCommand { get; }

    public IAsyncRelayCommand StopScanCommand { get; }

    public SystemScanCardViewModel(
        ISystemScanService systemScanService,
        ICommandFactory commandFactory,
        IThreatProtectionAnalytics analytics,
        IThreatProtectionAvailabilityCheck availabilityCheck,
        IOptionsMonitor<ThreatProtectionFeatureConfig> featureConfig,
        ISystemScanInProgressNotifier inProgressNotifier,
        ISystemScanPrerequisite prerequisites,
        ISystemScanStartFailureNotifier startFailureNotifier,
        IUserCountryProvider userCountryProvider)
    {
        _systemScanService = systemScanService;
        _analytics = analytics;
        _availabilityCheck = availabilityCheck;
        _featureConfig = featureConfig;
        _inProgressNotifier = inProgressNotifier;
        _prerequisites = prerequisites;
        _startFailureNotifier = startFailureNotifier;
        _userCountryProvider = userCountryProvider;

        ScanNowCommand = commandFactory.Create(nameof(ScanNowCommand), ScanNow);
        StopScanCommand = commandFactory.Create(nameof(StopScanCommand), StopScan, CanStopScan);
    }

    /// <summary>
    /// Short-circuits from left to right, so a disabled config flag skips the country and
    /// subscription calls. Otherwise it needs an allowed country and either a valid subscription or
    /// no valid VPN subscription. For example, no subscription with a valid VPN one gives false,
    /// while neither gives true. Because of ConfigureAwait(false), IsAvailable may be set off the
    /// UI thread.
    /// </summary>
    public async Task UpdateAvailability()
    {
        IsAvailable = _featureConfig.CurrentValue.SystemScanCardEnabled
                      && await IsEnabledInUserCountry().ConfigureAwait(false)
                      && (await _availabilityCheck.HasValidSubscription().ConfigureAwait(false)
                          || !await _availabilityCheck.HasValidVpnSubscription().ConfigureAwait(false));
    }

    /// <summary>
    /// Subscribes after base activation and syncs at once, so changes made while the card was
    /// hidden are picked up before the notifier is told the card is shown.
    /// </summary>
    protected override async Task OnActivateAsync(CancellationToken ct)
    {
        await base.OnActivateAsync(ct);

        _systemScanService.PropertyChanged += HandleSystemScanServicePropertyChanged;
        SyncFromService();
        _inProgressNotifier.OnCardShown();
    }

    /// <summary>
    /// The handler is removed on every deactivation, closed or not, so a hidden card stops
    /// mirroring the service until it is activated again.
    /// </summary>
    protected override async Task OnDeactivateAsync(bool close, CancellationToken ct)
    {
        _systemScanService.PropertyChanged -= HandleSystemScanServicePropertyChanged;
        _inProgressNotifier.OnCardHidden();

        await base.OnDeactivateAsync(close, ct);
    }

    private void HandleSystemScanServicePropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        SyncFromService();
    }

    /// <summary>
    /// State must be copied first because GetScanningText switches on it; Stop's can-execute is
    /// then re-read because it depends on State and IsStarting.
    /// </summary>
    private void SyncFromService()
    {
        State = _systemScanService.State;
        ScanningText = GetScanningText();
        StopScanCommand.NotifyCanExecuteChanged();
    }

    /// <summary>
    /// Only Scanning and Stopping have text: Scanning uses the service's current message, Stopping
    /// uses a localized string, and any other state clears the text.
    /// </summary>
    private string GetScanningText()
    {
        return State switch
        {
            SystemScanState.Scanning => _systemScanService.GetMessageText(),
            SystemScanState.Stopping => ThreatProtectionTranslationKeys.ProtectSystemScanCardStoppingText.GetEnumValue(),
            _ => string.Empty
        };
    }

    /// <summary>
    /// Entries are trimmed and empty ones dropped. An empty list gives false, and " all ,US" gives
    /// true without a lookup. "US, DE" waits for the country code, giving true for "de" and false
    /// when no code comes back.
    /// </summary>
    private async Task<bool> IsEnabledInUserCountry()
    {
        string[] enabledCountries = _featureConfig.CurrentValue.SystemScanEnabledCountries.Split(',',
            StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

        if (enabledCountries.Length == 0)
        {
            return false;
        }

        if (enabledCountries.Contains(AllCountries, StringComparer.OrdinalIgnoreCase))
        {
            return true;
        }

        return await _userCountryProvider.GetCountryCode(_userCountryWaitTimeout, CancellationToken.None).ConfigureAwait(false)
            is { } country
            && enabledCountries.Contains(country, StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Stop is allowed only while scanning and not while the service is still starting.
    /// </summary>
    private bool CanStopScan() =>
        State == SystemScanState.Scanning && !_systemScanService.IsStarting;

    /// <summary>
    /// The click is recorded before the prerequisite check, so a blocked scan is still counted. A
    /// false prerequisite result ends the command, and a false Start result triggers the failure
    /// notice.
    /// </summary>
    private async Task ScanNow(CancellationToken ct)
    {
        _analytics.ButtonClicked("protect_screen", "protect_scan_now");

        if (!await _prerequisites.Check(ct))
        {
            return;
        }

        if (!await _systemScanService.Start())
        {
            await _startFailureNotifier.Notify();
        }
    }

    /// <summary>
    /// This method does not set State itself; the card changes only through the service's
    /// property-change events.
    /// </summary>
    private async Task StopScan(CancellationToken ct)
    {
        _analytics.ButtonClicked("protect_screen", "protect_stop_scan");
        await _systemScanService.Stop().ConfigureAwait(false);
    }
}
