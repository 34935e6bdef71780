/*
 * Backs the dashboard card shown when monitoring is on and there are no unresolved breaches. Its
 * command logs a dwm_manage click on dashboard_screen and opens the settings URL through the
 * trust-pass launcher. It behaves the same as the disabled card's command. The URL is read from
 * remote configuration on each click, so later configuration updates are picked up.
 */
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.UI.Commands;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Settings;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.ViewModels.Dashboard;

public class NoLeaksFoundViewModel : Screen
{
    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly IUrlWithTrustPassLauncher _urlWithTrustPassLauncher;

    public IAsyncRelayCommand NavigateToDarkWebMonitorCommand { get; }

    public NoLeaksFoundViewModel(ICommandFactory commandFactory,
        IBridaLiaAnalytics bridaLiaAnalytics,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        IUrlWithTrustPassLauncher urlWithTrustPassLauncher)
    {
        _bridaLiaAnalytics = bridaLiaAnalytics;
        _remoteConfig = remoteConfig;
        _urlWithTrustPassLauncher = urlWithTrustPassLauncher;
        NavigateToDarkWebMonitorCommand = commandFactory.Create("NavigateToDarkWebMonitor", NavigateToDarkWebMonitor);
    }

    private Task NavigateToDarkWebMonitor(CancellationToken cancellationToken)
    {
        // Sharing the dwm_manage label with the disabled card means analytics cannot tell these
        // two entry points apart.
        _bridaLiaAnalytics.ButtonClicked("dashboard_screen", "dwm_manage");
        _urlWithTrustPassLauncher.OpenUrlWithTrustPass(_remoteConfig.CurrentValue.DarkWebMonitorSettingsUrl);

        return Task.CompletedTask;
    }
}
