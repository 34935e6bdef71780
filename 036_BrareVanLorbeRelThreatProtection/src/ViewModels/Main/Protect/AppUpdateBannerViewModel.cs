/*
 * Backs an update banner with one command: when invoked, it records a button-click analytics event
 * and then asks the shell update service to force an update check.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Update;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect;

public sealed class AppUpdateBannerViewModel : Screen
{
    private readonly IShellUpdateService _shellUpdateService;
    private readonly IThreatProtectionAnalytics _analytics;

    public IAsyncRelayCommand UpdateApplicationCommand { get; }

    public AppUpdateBannerViewModel(
        ICommandFactory commandFactory,
        IShellUpdateService shellUpdateService,
        IThreatProtectionAnalytics analytics)
    {
        _shellUpdateService = shellUpdateService;
        _analytics = analytics;

        UpdateApplicationCommand = commandFactory.Create(nameof(UpdateApplicationCommand), UpdateApplication);
    }

    /// <summary>
    /// The analytics event is sent before the update check is awaited, so the click is recorded
    /// even if the check fails. The command's cancellation token is not passed to the update
    /// service.
    /// </summary>
    private async Task UpdateApplication(CancellationToken ct)
    {
        _analytics.ButtonClicked("protect_screen_deprecated", "protect_install_update");
        await _shellUpdateService.ForceUpdateCheck();
    }
}
