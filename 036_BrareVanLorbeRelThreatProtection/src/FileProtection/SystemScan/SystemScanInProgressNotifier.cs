using System.ComponentModel;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Notifications;
using ThreatProtection.Contracts.FileProtection;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan;

/// <summary>
/// While a scan runs and its card is out of sight, a toast says the scan goes on; the toast closes
/// when the card is shown again or the scan ends.
/// </summary>
internal sealed class SystemScanInProgressNotifier : ISystemScanInProgressNotifier, IDisposable
{
    private static readonly SystemScanWarning InProgress = new("SystemScanInProgressToast", "protect_scan_in_progress_toast", string.Empty);

    private readonly ISystemScanService _systemScanService;
    private readonly IDispatcher _dispatcher;
    private readonly SystemScanWarningNotifier _notifier;
    private readonly ILogger<SystemScanInProgressNotifier> _logger;
    private bool _isToastShown;

    public SystemScanInProgressNotifier(
        ISystemScanService systemScanService,
        IDispatcher dispatcher,
        SystemScanWarningNotifier notifier,
        ILogger<SystemScanInProgressNotifier> logger)
    {
        _systemScanService = systemScanService;
        _dispatcher = dispatcher;
        _notifier = notifier;
        _logger = logger;
        _systemScanService.PropertyChanged += OnScanChanged;
    }

    public void OnCardShown()
    {
        Close();
    }

    public void OnCardHidden()
    {
        if (_systemScanService.State == SystemScanState.Scanning && !_isToastShown)
        {
            _isToastShown = true;
            _dispatcher.BeginInvoke(() => _notifier.Show(InProgress, new(
                ThreatProtectionTranslationKeys.ProtectSystemScanCardHeading,
                ThreatProtectionTranslationKeys.ProtectSystemScanCardInProgressAltText),
                onClosed: () => _isToastShown = false).SafeIgnore(_logger));
        }
    }

    public void Dispose() => _systemScanService.PropertyChanged -= OnScanChanged;

    private void OnScanChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (_systemScanService.State != SystemScanState.Scanning)
        {
            Close();
        }
    }

    private void Close()
    {
        if (!_isToastShown)
        {
            return;
        }

        _isToastShown = false;
        _dispatcher.BeginInvoke(() => _notifier.Close(InProgress).SafeIgnore(_logger));
    }
}
