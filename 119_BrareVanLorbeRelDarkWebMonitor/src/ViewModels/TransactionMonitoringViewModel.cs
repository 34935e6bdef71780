/*
 * Holds the bank account monitoring section's state: the monitored and pending status texts, the
 * flags derived from them, and a command that opens the transaction monitoring page. Unlike the
 * banners, it handles no messages. Update is the only way its status state changes, and all
 * setters are private. The command reads its URL from remote configuration at click time.
 */
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.DarkWebMonitor.Enums;
using BrareVan.LorbeRel.DarkWebMonitor.Extensions;
using BrareVan.LorbeRel.DarkWebMonitor.Models;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.DarkWebMonitor.ViewModels;

internal class TransactionMonitoringViewModel : PropertyChangedBase
{
    private readonly IUrlWithTrustPassLauncher _urlWithTrustPassLauncher;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private bool _isManageAssetsButtonBusy;
    private bool _isUserActionNeeded;
    private bool _hasMonitoredBankAccounts;
    private string? _monitoredStatus;
    private string? _pendingStatus;

    public TransactionMonitoringViewModel(
        IUrlWithTrustPassLauncher urlWithTrustPassLauncher,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        ICommandFactory commandFactory)
    {
        _urlWithTrustPassLauncher = urlWithTrustPassLauncher;
        _remoteConfig = remoteConfig;
        // Created once; the handler reads the configured URL on each click, so a changed remote
        // value takes effect without rebuilding the command.
        ManageAssetsCommand = commandFactory.Create(nameof(OnManageAssetsClick), OnManageAssetsClick);
    }

    public ICommand ManageAssetsCommand { get; }

    public bool IsManageAssetsButtonBusy
    {
        get => _isManageAssetsButtonBusy;
        private set
        {
            // Private setters with an equality guard raise notifications only on real changes, and
            // the strings compare ordinally.
            if (_isManageAssetsButtonBusy == value)
            {
                return;
            }

            _isManageAssetsButtonBusy = value;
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

    public string? MonitoredStatus
    {
        get => _monitoredStatus;
        private set
        {
            if (string.Equals(_monitoredStatus, value, StringComparison.Ordinal))
            {
                return;
            }

            _monitoredStatus = value;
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

    public void Update(DarkWebMonitorSummary summary)
    {
        // The monitored text is always produced and formatted with the count, even when that count
        // is zero.
        MonitoredStatus = DarkWebMonitorTranslationKeys
            .DarkWebMonitorAssetManagementVerifiedAssetStatusText.GetEnumFormattedValue(summary.MonitoredBankAccounts);
        // The helper may return null, and the next step treats null as meaning no user action is
        // needed.
        PendingStatus = DarkWebMonitorTranslationKeys
            .DarkWebMonitorAssetManagementPendingAssetStatusText
            .GetFormattedValueOrNull(summary.VerificationPendingBankAccounts);

        // This must follow the PendingStatus assignment because it reads the value just set.
        IsUserActionNeeded = PendingStatus is not null;
        // True for one or more monitored accounts; 0 gives false and 2 gives true.
        HasMonitoredBankAccounts = summary.MonitoredBankAccounts >= 1;
    }

    private async Task OnManageAssetsClick(CancellationToken ct)
    {
        // The busy flag is set before the launch and cleared in finally, so the button leaves its
        // busy state even if opening throws.
        IsManageAssetsButtonBusy = true;

        try
        {
            await _urlWithTrustPassLauncher
                .OpenUrlWithTrustPass(_remoteConfig.CurrentValue.MonitorTransactionMonitoringUrl);
        }
        finally
        {
            IsManageAssetsButtonBusy = false;
        }
    }
}
