/*
 * Dashboard child screen shown when no unresolved leaks are reported. Its command records a
 * "dwm_manage" click on the dashboard screen and opens the monitor settings URL through the trust
 * pass launcher. It uses the same analytics name and URL as the disabled screen's command.
 */
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.UI.Commands;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Settings;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.DarkWebMonitor.ViewModels.Dashboard
{
    public class NoLeaksFoundViewModel : Screen
    {
        private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
        private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
        private readonly IUrlWithTrustPassLauncher _urlWithTrustPassLauncher;
        public NoLeaksFoundViewModel(ICommandFactory commandFactory,
                                     IBridaLiaAnalytics bridaLiaAnalytics,
                                     IOptionsMonitor<RemoteConfigDto> remoteConfig,
                                     IUrlWithTrustPassLauncher urlWithTrustPassLauncher)
        {
            _bridaLiaAnalytics = bridaLiaAnalytics;
            _remoteConfig = remoteConfig;
            _urlWithTrustPassLauncher = urlWithTrustPassLauncher;
            NavigateToDarkWebMonitorCommand = commandFactory.Create(nameof(NavigateToDarkWebMonitor), NavigateToDarkWebMonitor);
        }

        public IAsyncRelayCommand NavigateToDarkWebMonitorCommand { get; }

        private Task NavigateToDarkWebMonitor(CancellationToken cancellationToken)
        {
            _bridaLiaAnalytics.ButtonClicked("dashboard_screen", "dwm_manage");
            // The settings URL is read from remote config on each click, so updates apply without
            // recreating the screen.
            _urlWithTrustPassLauncher.OpenUrlWithTrustPass(_remoteConfig.CurrentValue.DarkWebMonitorSettingsUrl);
            // The launch is not awaited here, so the command's task completes at once.
            return Task.CompletedTask;
        }
    }
}
