/*
 * Shows the could-not-start warning toast for a system scan, with a GetHelp action. Choosing it
 * records the click, closes the toast and opens the scan help link from remote configuration in
 * the browser.
 */
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings.Options.Localized;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.UI.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Notifications;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan;

internal sealed class SystemScanStartFailureNotifier : ISystemScanStartFailureNotifier
{
    private readonly SystemScanWarningNotifier _notifier;
    private readonly IOptionsMonitor<RemoteConfig> _remoteConfig;
    private readonly IBrowser _browser;
    private readonly ICommandFactory _commandFactory;

    public SystemScanStartFailureNotifier(
        SystemScanWarningNotifier notifier,
        IOptionsMonitor<RemoteConfig> remoteConfig,
        IBrowser browser,
        ICommandFactory commandFactory)
    {
        _notifier = notifier;
        _remoteConfig = remoteConfig;
        _browser = browser;
        _commandFactory = commandFactory;
    }

    public Task Notify() =>
        _notifier.Show(
            SystemScanWarning.CouldNotStart,
            toast: SystemScanWarningToastViewModel.CouldNotStart(
                _commandFactory.Create("GetHelp", GetHelp)));

    private async Task GetHelp(CancellationToken ct)
    {
        await _notifier.ActedOn(SystemScanWarning.CouldNotStart, "get_help");

        // The link is read from the options monitor at click time, so a configuration reload after
        // the toast appeared is still picked up. The toast is closed before the browser opens.
        await _browser.Open(_remoteConfig.CurrentValue.SystemScanHelpUrl.GetCurrent());
    }
}
