/*
 * Warns that scanner settings block a system scan. The toast's GoToSettings action records the
 * click, closes that warning and then opens the settings page the caller supplies.
 */
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.ThreatProtection.UI.Services;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Notifications;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan.Prerequisites;

internal sealed partial class ScannerSettingsPrerequisite : ISystemScanPrerequisite
{
    private readonly IThreatProtectionUserSettingsManager _settingsManager;
    private readonly INavigator _navigator;
    private readonly SystemScanWarningNotifier _notifier;
    private readonly ICommandFactory _commandFactory;

    public ScannerSettingsPrerequisite(
        IThreatProtectionUserSettingsManager settingsManager,
        INavigator navigator,
        SystemScanWarningNotifier notifier,
        ICommandFactory commandFactory)
    {
        _settingsManager = settingsManager;
        _navigator = navigator;
        _notifier = notifier;
        _commandFactory = commandFactory;
    }

    /// <summary>
    /// The toast factory receives the created command, so each warning kind can build its own view
    /// model around the same behaviour. The lambda captures the warning, so the action closes the
    /// matching toast before navigating.
    /// </summary>
    private Task Warn(SystemScanWarning warning,
        Func<CommunityToolkit.Mvvm.Input.IAsyncRelayCommand, SystemScanWarningToastViewModel> toast,
        Func<Task> openSettingsPage)
    {
        return _notifier.Show(
            warning,
            toast: toast(_commandFactory.Create("GoToSettings", async ct =>
            {
                await _notifier.ActedOn(warning, "protect_go_to_settings");
                await openSettingsPage();
            })));
    }
}
