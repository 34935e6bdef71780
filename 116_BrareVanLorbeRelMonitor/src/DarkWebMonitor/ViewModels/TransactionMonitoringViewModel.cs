/*
 * Backs the bank-account transaction monitoring card. Update copies counts from a monitor summary,
 * formats an optional pending-verification text and picks a Locked, NoAccounts or Active state.
 * Two commands open URLs taken from remote config. Clicking the card opens the no-subscription URL
 * when Locked and the transaction monitoring URL otherwise, while the add-account command always
 * opens the transaction monitoring URL. Each click logs a user-journey event and an analytics
 * click, passes the URL through the TrustPass provider, adds the language parameter and opens the
 * browser, with the busy flag raised throughout.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.Enums;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.Extensions;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.ViewModels;

internal class TransactionMonitoringViewModel : PropertyChangedBase
{
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;
    private readonly ILocalizedUrlProvider _localizedUrlProvider;
    private readonly IBrowser _browser;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly ILogger<TransactionMonitoringViewModel> _logger;
    /// <summary>
    /// Shared by both commands through OpenTrackedUrl, so either click marks the manage-assets
    /// button busy.
    /// </summary>
    private bool _isManageAssetsButtonBusy;
    private TransactionMonitoringCardState _state;
    private int _monitoredCount;
    private string? _pendingStatus;
    private bool _isUserActionNeeded;
    private bool _isMonitoringActive;
    private bool _hasMonitoredBankAccounts;

    public TransactionMonitoringViewModel(
        ITrustPassUrlProvider trustPassUrlProvider,
        ILocalizedUrlProvider localizedUrlProvider,
        IBrowser browser,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        IBridaLiaAnalytics analytics,
        ILogger<TransactionMonitoringViewModel> logger,
        ICommandFactory commandFactory)
    {
        _trustPassUrlProvider = trustPassUrlProvider;
        _localizedUrlProvider = localizedUrlProvider;
        _browser = browser;
        _remoteConfig = remoteConfig;
        _analytics = analytics;
        _logger = logger;

        // Both commands are built by the injected factory around the private click handlers below.
        ManageAssetsCommand = commandFactory.Create("OnCardClick", OnCardClick);
        AddBankAccountCommand = commandFactory.Create("OnAddBankAccountClick", OnAddBankAccountClick);
    }

    public ICommand ManageAssetsCommand { get; }
    public ICommand AddBankAccountCommand { get; }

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

    public string? PendingStatus
    {
        get => _pendingStatus;
        private set
        {
            if (string.Equals(_pendingStatus, value, StringComparison.Ordinal))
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

    public void Update(MonitorSummary summary, bool isProEnabledForUser)
    {
        MonitoredCount = summary.MonitoredBankAccounts;
        // GetFormattedValueOrNull can yield null, leaving PendingStatus null and
        // IsUserActionNeeded false; otherwise the trimmed text is shown and flags that user action
        // is needed.
        PendingStatus = TranslationKeysExtensions.GetFormattedValueOrNull(
            DarkWebMonitorTranslationKeys.DarkWebMonitorAssetManagementPendingAssetStatusText,
            summary.VerificationPendingBankAccounts)?.Trim();
        IsUserActionNeeded = PendingStatus is not null;

        // IsMonitoringActive is derived from State, so State has to be assigned first.
        State = ResolveState(summary, isProEnabledForUser);
        IsMonitoringActive = State == TransactionMonitoringCardState.Active;
        HasMonitoredBankAccounts = summary.IsBankAccountMonitoringOn();
    }

    private static TransactionMonitoringCardState ResolveState(MonitorSummary summary, bool isProEnabledForUser)
    {
        // Non-Pro users are Locked whatever the summary holds. A Pro user with TotalBankAccounts 0
        // gets NoAccounts, and one with 2 gets Active.
        if (!isProEnabledForUser)
        {
            return TransactionMonitoringCardState.Locked;
        }

        return summary.TotalBankAccounts == 0
            ? TransactionMonitoringCardState.NoAccounts
            : TransactionMonitoringCardState.Active;
    }

    private Task OnCardClick(CancellationToken ct)
    {
        // URLs are read from remote config at click time, so config changes take effect without
        // rebuilding the view model.
        return State == TransactionMonitoringCardState.Locked
            ? OpenTrackedUrl("TransactionMonitoringCardLockedClicked", "monitor_link_bank_account_locked", _remoteConfig.CurrentValue.MonitorNoSubscriptionUrl)
            : OpenTrackedUrl("TransactionMonitoringCardClicked", "monitor_link_bank_account", _remoteConfig.CurrentValue.MonitorTransactionMonitoringUrl);
    }

    private Task OnAddBankAccountClick(CancellationToken ct)
    {
        return OpenTrackedUrl("TransactionMonitoringAddBankAccountClicked", "monitor_add_bank_account", _remoteConfig.CurrentValue.MonitorTransactionMonitoringUrl);
    }

    private async Task OpenTrackedUrl(string userJourneyEvent, string analyticsItemName, string url)
    {
        // The busy flag is cleared in finally, so a failure in the TrustPass provider or the
        // browser still re-enables the button while the exception propagates.
        IsManageAssetsButtonBusy = true;
        try
        {
            _logger.LogUserJourneyEvent(userJourneyEvent);
            _analytics.ButtonClicked("monitor_dashboard", analyticsItemName);
            var trustPassUrl = await _trustPassUrlProvider.GetUrlWithTrustPass(url);
            // Localization runs on the URL returned by the TrustPass step, so the language
            // parameter lands on the final URL that is opened.
            var localized = _localizedUrlProvider.Localize(trustPassUrl);
            await _browser.Open(localized.ToString());
        }
        finally
        {
            IsManageAssetsButtonBusy = false;
        }
    }
}
