/*
 * Dashboard screen for a dark web monitor that is not enabled. Its command records a "dwm_manage"
 * click and opens the monitor settings URL through the trust pass launcher. IsProVariant is
 * recomputed from the access status on each state update event. It is not computed at
 * construction, so it stays false until the first event arrives.
 */
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.DarkWebMonitor.Interfaces;
using BrareVan.LorbeRel.DarkWebMonitor.Models.Notifications;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.UI.Commands;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Settings;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.DarkWebMonitor.ViewModels.Dashboard
{
    public class DisabledViewModel : Screen, IUiEventHandler<DarkWebMonitorStateUpdated>
    {
        private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
        private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
        private readonly IUrlWithTrustPassLauncher _urlWithTrustPassLauncher;
        private readonly IDarkWebMonitorAccessStatus _featureAccessStatus;
        /// <summary>
        /// Backing field for IsProVariant, false until the first DarkWebMonitorStateUpdated is
        /// handled.
        /// </summary>
        private bool _isProVariant;

        public IAsyncRelayCommand NavigateToDarkWebMonitorCommand { get; }

        public bool IsProVariant
        {
            get
            {
                return _isProVariant;
            }
            private set
            {
                // Unchanged values are skipped so bindings are notified only of real changes.
                if (_isProVariant == value)
                {
                    return;
                }

                _isProVariant = value;
                NotifyOfPropertyChange(nameof(IsProVariant));
            }
        }

        public DisabledViewModel(ICommandFactory commandFactory,
                                 IBridaLiaAnalytics bridaLiaAnalytics,
                                 IOptionsMonitor<RemoteConfigDto> remoteConfig,
                                 IUrlWithTrustPassLauncher urlWithTrustPassLauncher,
                                 IDarkWebMonitorAccessStatus featureAccessStatus)
        {
            _bridaLiaAnalytics = bridaLiaAnalytics;
            _remoteConfig = remoteConfig;
            _urlWithTrustPassLauncher = urlWithTrustPassLauncher;
            _featureAccessStatus = featureAccessStatus;
            NavigateToDarkWebMonitorCommand = commandFactory.Create(nameof(NavigateToDarkWebMonitor), NavigateToDarkWebMonitor);
        }

        private Task NavigateToDarkWebMonitor(CancellationToken cancellationToken)
        {
            _bridaLiaAnalytics.ButtonClicked("dashboard_screen", "dwm_manage");
            // The URL is read from remote config on each click, so config updates apply without
            // recreating the view model.
            _urlWithTrustPassLauncher.OpenUrlWithTrustPass(_remoteConfig.CurrentValue.DarkWebMonitorSettingsUrl);
            return Task.CompletedTask;
        }

        public Task Handle(DarkWebMonitorStateUpdated notification, CancellationToken cancellationToken)
        {
            // Equivalent to having a dark web monitor subscription or lacking a VPN subscription.
            // Only a VPN-only user gets false. The notification's content is not used.
            IsProVariant = _featureAccessStatus.IsProUpgradeRequired || _featureAccessStatus.IsProEnabledForUser;
            return Task.CompletedTask;
        }
    }
}
