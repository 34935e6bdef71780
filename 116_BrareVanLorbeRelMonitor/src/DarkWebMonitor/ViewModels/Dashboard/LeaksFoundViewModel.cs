/*
 * Backs the dashboard card shown when unresolved leaks exist. Its single command records an
 * analytics click and opens the review-and-resolve URL through the trust-pass launcher. The
 * command returns a completed task, so it finishes as soon as the launch call returns. The URL is
 * taken from the remote configuration's current value at the moment of the click.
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

public class LeaksFoundViewModel : Screen
{
    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly IUrlWithTrustPassLauncher _urlWithTrustPassLauncher;

    public IAsyncRelayCommand NavigateToDarkWebMonitorCommand { get; }

    public LeaksFoundViewModel(ICommandFactory commandFactory,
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
        // The click is labelled dwm_review, which sets it apart from the dwm_manage label used by
        // the other two cards.
        _bridaLiaAnalytics.ButtonClicked("dashboard_screen", "dwm_review");
        // This is the only card that opens the review-and-resolve URL; the other two cards open
        // the settings URL.
        _urlWithTrustPassLauncher.OpenUrlWithTrustPass(_remoteConfig.CurrentValue.DarkWebMonitorReviewResolveUrl);

        return Task.CompletedTask;
    }
}
