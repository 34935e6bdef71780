/*
 * Backs the bank account transaction monitoring card. Update copies counts from a MonitorSummary,
 * builds the pending-verification text and derives the card state from the user's Pro access and
 * the number of bank accounts. ManageAssetsCommand and AddBankAccountCommand both end in OpenUrl,
 * which wraps a remote-configured URL with TrustPass, localizes it and opens it in the browser. A
 * locked card first offers the premium features popup and falls back to the no-subscription URL.
 * Both commands share one busy flag.
 */
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Monitor.Enums;
using BrareVan.LorbeRel.Monitor.Extensions;
using BrareVan.LorbeRel.Monitor.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;
using LorbeRel.Core.Models.Settings;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace BrareVan.LorbeRel.Monitor.ViewModels
{
    internal class TransactionMonitoringViewModel : PropertyChangedBase
    {
        private readonly ITrustPassUrlProvider _trustPassUrlProvider;
        private readonly ILocalizedUrlProvider _localizedUrlProvider;
        private readonly IBrowser _browser;
        private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
        private readonly IMonitorAnalytics _analytics;
        private readonly ILogger<TransactionMonitoringViewModel> _logger;
        private readonly IAboutPremiumFeaturesPresenter _premiumFeaturePopup;
        private bool _isManageAssetsButtonBusy;
        private TransactionMonitoringCardState _state;
        private int _monitoredCount;
        /// <summary>
        /// This starts as null despite the non-nullable type, and Update can also set it to null.
        /// The ordinal string comparison in PendingStatus accepts null on either side.
        /// </summary>
        private string _pendingStatus = null!;
        private bool _isUserActionNeeded;
        private bool _isMonitoringActive;
        private bool _hasMonitoredBankAccounts;

        public ICommand ManageAssetsCommand { get; }
        public ICommand AddBankAccountCommand { get; }

        /// <summary>
        /// OpenUrl sets this flag for both commands, not only for Manage assets.
        /// </summary>
        public bool IsManageAssetsButtonBusy
        {
            get => _isManageAssetsButtonBusy;
            private set
            {
                if (_isManageAssetsButtonBusy == value)
                {
                    return;
                }

                _isManageAssetsButtonBusy = value;
                NotifyOfPropertyChange();
            }
        }

        public TransactionMonitoringCardState State
        {
            get => _state;
            private set
            {
                if (_state == value)
                {
                    return;
                }

                _state = value;
                NotifyOfPropertyChange();
            }
        }

        public int MonitoredCount
        {
            get => _monitoredCount;
            private set
            {
                if (_monitoredCount == value)
                {
                    return;
                }

                _monitoredCount = value;
                NotifyOfPropertyChange();
            }
        }

        public string PendingStatus
        {
            get => _pendingStatus;
            private set
            {
                if (string.Equals(_pendingStatus, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _pendingStatus = value;
                NotifyOfPropertyChange();
            }
        }

        public bool IsUserActionNeeded
        {
            get => _isUserActionNeeded;
            private set
            {
                if (_isUserActionNeeded == value)
                {
                    return;
                }

                _isUserActionNeeded = value;
                NotifyOfPropertyChange();
            }
        }

        public bool IsMonitoringActive
        {
            get => _isMonitoringActive;
            private set
            {
                if (_isMonitoringActive == value)
                {
                    return;
                }

                _isMonitoringActive = value;
                NotifyOfPropertyChange();
            }
        }

        public bool HasMonitoredBankAccounts
        {
            get => _hasMonitoredBankAccounts;
            private set
            {
                if (_hasMonitoredBankAccounts == value)
                {
                    return;
                }

                _hasMonitoredBankAccounts = value;
                NotifyOfPropertyChange();
            }
        }

        public TransactionMonitoringViewModel(
            ITrustPassUrlProvider trustPassUrlProvider,
            ILocalizedUrlProvider localizedUrlProvider,
            IBrowser browser,
            IOptionsMonitor<RemoteConfigDto> remoteConfig,
            IMonitorAnalytics analytics,
            ILogger<TransactionMonitoringViewModel> logger,
            ICommandFactory commandFactory,
            IAboutPremiumFeaturesPresenter premiumFeaturePopup)
        {
            _trustPassUrlProvider = trustPassUrlProvider;
            _localizedUrlProvider = localizedUrlProvider;
            _browser = browser;
            _remoteConfig = remoteConfig;
            _analytics = analytics;
            _logger = logger;
            _premiumFeaturePopup = premiumFeaturePopup;

            ManageAssetsCommand = commandFactory.Create(nameof(OnCardClick), OnCardClick);
            AddBankAccountCommand = commandFactory.Create(nameof(OnAddBankAccountClick), OnAddBankAccountClick);
        }

        /// <summary>
        /// Order matters here: PendingStatus is set before IsUserActionNeeded, which reads it, and
        /// State before IsMonitoringActive, which reads it. If GetFormattedValueOrNull gives null
        /// for the pending count, PendingStatus stays null, so IsUserActionNeeded becomes false.
        /// </summary>
        public void Update(MonitorSummary summary, bool isProEnabledForUser)
        {
            // This count comes from MonitoredBankAccounts, a separate field from the
            // TotalBankAccounts that ResolveState checks.
            MonitoredCount = summary.MonitoredBankAccounts;
            PendingStatus = MonitorTranslationKeys.DarkWebMonitorAssetManagementPendingAssetStatusText
                .GetFormattedValueOrNull(summary.VerificationPendingBankAccounts)?.Trim();
            IsUserActionNeeded = PendingStatus is not null;
            State = ResolveState(summary, isProEnabledForUser);
            IsMonitoringActive = State == TransactionMonitoringCardState.Active;
            // HasMonitoredBankAccounts comes from the summary extension and does not depend on
            // State or the Pro flag.
            HasMonitoredBankAccounts = summary.IsBankAccountMonitoringOn();
        }

        /// <summary>
        /// Pro access is checked first, so a user without it gets Locked whatever the counts are.
        /// With Pro, zero total bank accounts gives NoAccounts, and any other count, such as 3,
        /// gives Active.
        /// </summary>
        private static TransactionMonitoringCardState ResolveState(
            MonitorSummary summary,
            bool isProEnabledForUser)
        {
            if (!isProEnabledForUser)
            {
                return TransactionMonitoringCardState.Locked;
            }

            if (summary.TotalBankAccounts == 0)
            {
                return TransactionMonitoringCardState.NoAccounts;
            }

            return TransactionMonitoringCardState.Active;
        }

        private async Task OnCardClick(CancellationToken ct)
        {
            // Any unlocked state, NoAccounts as well as Active, opens the transaction monitoring
            // URL with full tracking.
            if (State != TransactionMonitoringCardState.Locked)
            {
                await OpenTrackedUrl(
                    "TransactionMonitoringCardClicked",
                    "monitor_link_bank_account",
                    _remoteConfig.CurrentValue.MonitorTransactionMonitoringUrl
                );
                return;
            }

            // A locked click is tracked once, before the popup. The fallback URL opened below adds
            // no further tracking.
            TrackClick("TransactionMonitoringCardLockedClicked", "monitor_link_bank_account_locked");

            // When TryShow returns false, the no-subscription URL is opened in the browser
            // instead.
            if (!await _premiumFeaturePopup.TryShow())
            {
                await OpenUrl(_remoteConfig.CurrentValue.MonitorNoSubscriptionUrl);
            }
        }

        /// <summary>
        /// Opens the same transaction monitoring URL as an unlocked card click, with its own
        /// journey and analytics names and without checking State.
        /// </summary>
        private Task OnAddBankAccountClick(CancellationToken ct) =>
            OpenTrackedUrl(
                "TransactionMonitoringAddBankAccountClicked",
                "monitor_add_bank_account",
                _remoteConfig.CurrentValue.MonitorTransactionMonitoringUrl
            );

        /// <summary>
        /// The click is tracked before the URL opens, so it is counted even if opening fails.
        /// </summary>
        private Task OpenTrackedUrl(string userJourneyEvent, string analyticsItemName, string url)
        {
            TrackClick(userJourneyEvent, analyticsItemName);
            return OpenUrl(url);
        }

        private void TrackClick(string userJourneyEvent, string analyticsItemName)
        {
            _logger.LogUserJourneyEvent(userJourneyEvent);
            _analytics.DashboardButtonClicked(analyticsItemName);
        }

        /// <summary>
        /// The steps are TrustPass wrapping, then localization, then the browser. The busy flag is
        /// cleared in finally even when an await throws, and the URL value is read by the caller at
        /// click time.
        /// </summary>
        private async Task OpenUrl(string url)
        {
            IsManageAssetsButtonBusy = true;

            try
            {
                var urlWithTrustPass = await _trustPassUrlProvider.GetUrlWithTrustPass(url);
                var localizedUrl = _localizedUrlProvider.Localize(urlWithTrustPass);
                await _browser.Open(localizedUrl.ToString());
            }
            finally
            {
                IsManageAssetsButtonBusy = false;
            }
        }
    }
}
