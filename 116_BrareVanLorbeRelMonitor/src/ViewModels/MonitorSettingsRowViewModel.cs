/*
 * Backs the monitor dashboard's settings row. OpenMonitoringSettingsCommand runs
 * OnOpenMonitoringSettings, which logs and reports the click, wraps the remote-configured monitor
 * settings URL with TrustPass, localizes it and opens it in the browser while IsBusy is true.
 */
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Monitor.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Settings;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace BrareVan.LorbeRel.Monitor.ViewModels
{
    internal class MonitorSettingsRowViewModel : PropertyChangedBase
    {
        private readonly ITrustPassUrlProvider _trustPassUrlProvider;
        private readonly ILocalizedUrlProvider _localizedUrlProvider;
        private readonly IBrowser _browser;
        private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
        private readonly IBridaLiaAnalytics _analytics;
        private readonly ILogger<MonitorSettingsRowViewModel> _logger;
        private bool _isBusy;

        public MonitorSettingsRowViewModel(
            ITrustPassUrlProvider trustPassUrlProvider,
            ILocalizedUrlProvider localizedUrlProvider,
            IBrowser browser,
            IOptionsMonitor<RemoteConfigDto> remoteConfig,
            IBridaLiaAnalytics analytics,
            ILogger<MonitorSettingsRowViewModel> logger,
            ICommandFactory commandFactory)
        {
            _trustPassUrlProvider = trustPassUrlProvider;
            _localizedUrlProvider = localizedUrlProvider;
            _browser = browser;
            _remoteConfig = remoteConfig;
            _analytics = analytics;
            _logger = logger;

            // The command is registered under the handler's method name and exposed only through
            // the ICommand interface.
            OpenMonitoringSettingsCommand = commandFactory.Create(nameof(OnOpenMonitoringSettings), OnOpenMonitoringSettings);
        }

        public ICommand OpenMonitoringSettingsCommand { get; }

        public bool IsBusy
        {
            get => _isBusy;
            // The change notification is raised only when the value really changes, so repeated
            // identical assignments stay silent.
            private set
            {
                if (_isBusy == value)
                {
                    return;
                }

                _isBusy = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// The sequence is: IsBusy on, user-journey log and analytics event, then the URL is built
        /// and opened. The finally block turns IsBusy off even if any await throws.
        /// </summary>
        private async Task OnOpenMonitoringSettings(CancellationToken cancellationToken)
        {
            IsBusy = true;
            try
            {
                _logger.LogUserJourneyEvent("MonitorSettingsButtonClicked");
                _analytics.ButtonClicked("monitor_dashboard", "monitoring_settings", null);
                // MonitorSettingsUrl is read from CurrentValue at click time, so updated remote
                // config takes effect on the next click. TrustPass wrapping happens before
                // localization, and the localized Uri is turned into a string for the browser.
                var trustPassUrl = await _trustPassUrlProvider.GetUrlWithTrustPass(_remoteConfig.CurrentValue.MonitorSettingsUrl);
                var externalUrl = _localizedUrlProvider.Localize(trustPassUrl);
                await _browser.Open(externalUrl.ToString());
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
