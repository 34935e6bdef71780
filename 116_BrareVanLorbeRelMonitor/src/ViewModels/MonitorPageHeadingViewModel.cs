/*
 * Holds the state and command behind the monitor page heading's upgrade button. A caller passes
 * bundle state to Update, which decides whether the button is visible. UpgradeCommand runs
 * OnUpgrade, which records the click, turns the remote-configured upgrade URL into a TrustPass
 * URL, localizes it and opens it in the browser, with IsBusy true for the whole sequence.
 */
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Monitor.Interfaces;
using BrareVan.LorbeRel.Products.Contracts.UserProducts;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Settings;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Monitor.ViewModels
{
    internal class MonitorPageHeadingViewModel : PropertyChangedBase
    {
        private readonly ITrustPassUrlProvider _trustPassUrlProvider;
        private readonly ILocalizedUrlProvider _localizedUrlProvider;
        private readonly IBrowser _browser;
        private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
        private readonly IBridaLiaAnalytics _analytics;
        private readonly ILogger<MonitorPageHeadingViewModel> _logger;
        private bool _isBusy;
        private bool _isUpgradeButtonVisible;

        public MonitorPageHeadingViewModel(
            ITrustPassUrlProvider trustPassUrlProvider,
            ILocalizedUrlProvider localizedUrlProvider,
            IBrowser browser,
            IOptionsMonitor<RemoteConfigDto> remoteConfig,
            IBridaLiaAnalytics analytics,
            ILogger<MonitorPageHeadingViewModel> logger,
            ICommandFactory commandFactory)
        {
            _trustPassUrlProvider = trustPassUrlProvider;
            _localizedUrlProvider = localizedUrlProvider;
            _browser = browser;
            _remoteConfig = remoteConfig;
            _analytics = analytics;
            _logger = logger;

            // The command is registered under the handler's method name and runs OnUpgrade.
            UpgradeCommand = commandFactory.Create(nameof(OnUpgrade), OnUpgrade);
        }

        public IAsyncRelayCommand UpgradeCommand { get; }

        public bool IsBusy
        {
            get => _isBusy;
            // The change notification is raised only when the value really changes, so assigning
            // true twice in a row notifies once.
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

        public bool IsUpgradeButtonVisible
        {
            get => _isUpgradeButtonVisible;
            private set
            {
                if (_isUpgradeButtonVisible == value)
                {
                    return;
                }

                _isUpgradeButtonVisible = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// The button is visible only for a Free bundle that is not billed through the app, on an
        /// app that is not deprecated, and a null bundle state hides it. For example, Free with
        /// IsAppBilled true gives false, and so does any bundle other than Free.
        /// </summary>
        public void Update(UserBundleState bundleState, bool isAppDeprecated)
        {
            IsUpgradeButtonVisible = !isAppDeprecated
                && bundleState is not null
                && bundleState.Bundle == UserProductBundle.Free
                && !bundleState.IsAppBilled;
        }

        private async Task OnUpgrade(CancellationToken cancellationToken)
        {
            IsBusy = true;
            try
            {
                // The click is logged and sent to analytics before the URL is built, so it is
                // recorded even if building or opening the URL fails.
                _logger.LogUserJourneyEvent("MonitorUpgradeButtonClicked");
                _analytics.ButtonClicked("monitor_dashboard", "monitor_upgrade", null);
                // CurrentValue is read on each click, so a remote config change applies to the
                // next click without recreating the view model. The TrustPass URL is built first
                // and only then localized.
                var trustPassUrl = await _trustPassUrlProvider.GetUrlWithTrustPass(_remoteConfig.CurrentValue.MonitorUpgradeUrl);
                var externalUrl = _localizedUrlProvider.Localize(trustPassUrl);
                await _browser.Open(externalUrl.ToString());
            }
            finally
            {
                // This runs whether the browser opened or an exception escaped, so IsBusy cannot
                // stay true after a failed attempt.
                IsBusy = false;
            }
        }
    }
}
