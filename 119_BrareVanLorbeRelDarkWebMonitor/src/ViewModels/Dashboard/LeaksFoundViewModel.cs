/*
 * Dashboard child screen shown when unresolved leaks exist. Its only command records a
 * "dwm_review" click on the dashboard screen and opens the review-and-resolve URL from remote
 * config through the trust pass launcher. The screen holds no state beyond its injected services.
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
    public class LeaksFoundViewModel : Screen
    {
        private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
        private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
        private readonly IUrlWithTrustPassLauncher _urlWithTrustPassLauncher;
        public LeaksFoundViewModel(ICommandFactory commandFactory,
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
            _bridaLiaAnalytics.ButtonClicked("dashboard_screen", "dwm_review");
            // The URL is read from remote config on each click. This screen opens the
            // review-and-resolve page, while the other dashboard screens open the settings page.
            _urlWithTrustPassLauncher.OpenUrlWithTrustPass(_remoteConfig.CurrentValue.DarkWebMonitorReviewResolveUrl);
            // The launch is not awaited here, so the command's task completes at once.
            return Task.CompletedTask;
        }
    }
}
