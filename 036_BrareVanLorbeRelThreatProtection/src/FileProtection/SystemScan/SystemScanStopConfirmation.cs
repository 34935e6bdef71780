/*
 * Asks the user to confirm stopping a running system scan before a protection or scanner setting
 * changes, and stops the scan if they accept. When no scan is running it confirms at once, with no
 * dialog or analytics. Each trigger maps to the screen, modal name and value sent with the shown
 * and clicked analytics events.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Protect;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect;
using ThreatProtection.Contracts.FileProtection;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan;

internal sealed class SystemScanStopConfirmation : ISystemScanStopConfirmation
{
    private readonly ISystemScanService _systemScanService;
    private readonly IDialogProvider _dialogProvider;
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly ILogger<SystemScanStopConfirmation> _logger;

    public SystemScanStopConfirmation(
        ISystemScanService systemScanService,
        IDialogProvider dialogProvider,
        IThreatProtectionAnalytics analytics,
        ILogger<SystemScanStopConfirmation> logger)
    {
        _systemScanService = systemScanService;
        _dialogProvider = dialogProvider;
        _analytics = analytics;
        _logger = logger;
    }

    public async Task<bool> Confirm(SystemScanStopTrigger trigger)
    {
        // Any state other than Scanning returns true, so the caller can apply its change with
        // nothing to stop.
        if (_systemScanService.State != SystemScanState.Scanning)
        {
            return true;
        }

        var (formReference, modal, value) = GetAnalyticsContext(trigger);
        _analytics.TabOrScreenShowed(formReference, modal, value);

        var result = await _dialogProvider
            .Show<StopSystemScanModalView, StopSystemScanModalViewModel, ConfirmationDialogResult>();

        // Any result other than Accept counts as cancel: the scan keeps running and false tells
        // the caller not to apply its change.
        if (result != ConfirmationDialogResult.Accept)
        {
            _analytics.ButtonClicked(modal, "cancel", value);
            return false;
        }

        _analytics.ButtonClicked(modal, "protect_stop_scan", value);
        _logger.LogInformation(
            "Stopping the system scan before the {Trigger} change",
            trigger);
        // Stop is awaited before returning true, so the setting change that follows happens after
        // the scan has stopped.
        await _systemScanService.Stop();
        return true;
    }

    /// <summary>
    /// The RealTimeProtection trigger sends a null value. An unknown trigger throws out of Confirm
    /// before any analytics or dialog.
    /// </summary>
    private static (string, string, string) GetAnalyticsContext(SystemScanStopTrigger trigger)
    {
        var (screen, modal, analyticsTrigger) = trigger switch
        {
            SystemScanStopTrigger.RealTimeProtection => ("protect_screen", "protect_stop_scan_modal", null),
            SystemScanStopTrigger.MalwareScanner => ("protect_malware_scanner_settings", "protect_stop_scan_settings_modal", "malware_scanner"),
            SystemScanStopTrigger.VulnerabilityScanner => ("protect_advanced_settings", "protect_stop_scan_settings_modal", "vulnerability_scanner"),
            _ => throw new ArgumentOutOfRangeException(nameof(trigger), trigger, null),
        };

        return (screen, modal, analyticsTrigger);
    }
}
