/*
 * Drives the digital footprint card on the monitor dashboard. Update turns the VPN subscription
 * check and the summary's report status into translation keys and a busy flag. ClickCommand sends
 * an analytics event that matches the current state, then opens the URL built for that state. The
 * constructor sets only IsFeatureAvailable, so ReportStatus and both keys keep their enum defaults
 * until Update is first called.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using LorbeRel.Core.Interfaces.Analytics;
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Monitor.Enums;
using BrareVan.LorbeRel.Monitor.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.Monitor.ViewModels;

internal class DigitalFootprintViewModel : PropertyChangedBase
{
    private readonly ICurrentUser _currentUser;
    private readonly IDigitalFootprintUrlBuilder _urlBuilder;
    private readonly ILocalizedUrlWithTrustPassLauncher _urlLauncher;
    private readonly IBridaLiaAnalytics _analytics;

    /// <summary>
    /// A plain field that raises no notification; ClickCommand reads it in its can-execute check,
    /// so a change only reaches the view once Update calls NotifyCanExecuteChanged.
    /// </summary>
    private bool _isInProgress;
    private DigitalFootprintReportStatus _reportStatus;
    private bool _isFeatureAvailable;
    private MonitorTranslationKeys _subHeadingTranslationKey;
    private MonitorTranslationKeys _buttonTranslationKey;

    /// <summary>
    /// This setter and the three below skip equal values, so repeated Update calls raise no
    /// redundant change notifications.
    /// </summary>
    public DigitalFootprintReportStatus ReportStatus
    {
        get => _reportStatus;
        private set
        {
            if (_reportStatus == value)
            {
                return;
            }
            _reportStatus = value;
            NotifyOfPropertyChange(nameof(ReportStatus));
        }
    }

    public bool IsFeatureAvailable
    {
        get => _isFeatureAvailable;
        private set
        {
            if (_isFeatureAvailable == value)
            {
                return;
            }
            _isFeatureAvailable = value;
            NotifyOfPropertyChange(nameof(IsFeatureAvailable));
        }
    }

    public MonitorTranslationKeys SubHeadingTranslationKey
    {
        get => _subHeadingTranslationKey;
        private set
        {
            if (_subHeadingTranslationKey == value)
            {
                return;
            }
            _subHeadingTranslationKey = value;
            NotifyOfPropertyChange(nameof(SubHeadingTranslationKey));
        }
    }

    public MonitorTranslationKeys ButtonTranslationKey
    {
        get => _buttonTranslationKey;
        private set
        {
            if (_buttonTranslationKey == value)
            {
                return;
            }
            _buttonTranslationKey = value;
            NotifyOfPropertyChange(nameof(ButtonTranslationKey));
        }
    }

    public IAsyncRelayCommand ClickCommand { get; }

    public DigitalFootprintViewModel(
        ICurrentUser currentUser,
        IDigitalFootprintUrlBuilder urlBuilder,
        ILocalizedUrlWithTrustPassLauncher urlLauncher,
        IBridaLiaAnalytics analytics,
        ICommandFactory commandFactory)
    {
        _currentUser = currentUser;
        _urlBuilder = urlBuilder;
        _urlLauncher = urlLauncher;
        _analytics = analytics;
        // Set here so the card shows the right locked or unlocked state before the first Update.
        IsFeatureAvailable = _currentUser.IsVpnSubscriptionActive();

        // The command stays disabled while a report is pending, that is while _isInProgress is
        // true.
        ClickCommand = commandFactory.Create(nameof(ClickCommand), Click, () => !_isInProgress);
    }

    public void Update(MonitorSummary summary)
    {
        IsFeatureAvailable = _currentUser.IsVpnSubscriptionActive();
        // When locked, only the subheading changes; ReportStatus, ButtonTranslationKey and
        // _isInProgress keep their earlier values, and the command's enablement is not re-queried.
        if (!IsFeatureAvailable)
        {
            SubHeadingTranslationKey = MonitorTranslationKeys.MonitorDigitalFootprintLockedSubheading;
        }
        else
        {
            ReportStatus = summary.DigitalFootprintReportStatus;

            // Example: Pending gives the checking subheading, the check button and a disabled
            // command. Eligible and Outdated map to the same keys. A status with no case here
            // leaves the keys and the busy flag unchanged.
            switch (ReportStatus)
            {
                case DigitalFootprintReportStatus.Eligible:
                    SubHeadingTranslationKey = MonitorTranslationKeys.MonitorDigitalFootprintGetReportSubheading;
                    ButtonTranslationKey = MonitorTranslationKeys.MonitorDigitalFootprintCheckButton;
                    _isInProgress = false;
                    break;
                case DigitalFootprintReportStatus.Pending:
                    SubHeadingTranslationKey = MonitorTranslationKeys.MonitorDigitalFootprintCheckingSubheading;
                    ButtonTranslationKey = MonitorTranslationKeys.MonitorDigitalFootprintCheckButton;
                    _isInProgress = true;
                    break;
                case DigitalFootprintReportStatus.Failed:
                    SubHeadingTranslationKey = MonitorTranslationKeys.MonitorDigitalFootprintFailedSubheading;
                    ButtonTranslationKey = MonitorTranslationKeys.MonitorDigitalFootprintTryAgainButton;
                    _isInProgress = false;
                    break;
                case DigitalFootprintReportStatus.Generated:
                    SubHeadingTranslationKey = MonitorTranslationKeys.MonitorDigitalFootprintReportReadySubheading;
                    ButtonTranslationKey = MonitorTranslationKeys.MonitorDigitalFootprintViewButton;
                    _isInProgress = false;
                    break;
                case DigitalFootprintReportStatus.Outdated:
                    SubHeadingTranslationKey = MonitorTranslationKeys.MonitorDigitalFootprintGetReportSubheading;
                    ButtonTranslationKey = MonitorTranslationKeys.MonitorDigitalFootprintCheckButton;
                    _isInProgress = false;
                    break;
            }
            // Needed because _isInProgress is not observable, so the command cannot see its change
            // on its own.
            ClickCommand.NotifyCanExecuteChanged();
        }
    }

    private Task Click(CancellationToken ct)
    {
        // Analytics are sent before the URL is built, so a click is logged even when nothing
        // opens.
        SendClickAnalytics();

        string? url = _urlBuilder.Build(ReportStatus, IsFeatureAvailable);

        // A null URL means there is nothing to open, and the click completes at once.
        return url is null
            ? Task.CompletedTask
            : _urlLauncher.OpenLocalizedUrlWithTrustPass(url);
    }

    private void SendClickAnalytics()
    {
        // A locked click is logged as one event whatever the ReportStatus is.
        if (!IsFeatureAvailable)
        {
            _analytics.ButtonClicked(
                "monitor_dashboard",
                "monitor_osint_locked"
            );
            return;
        }

        // Eligible and Outdated share an event name and differ only in the third argument. Pending
        // has no case, so it sends no event.
        switch (ReportStatus)
        {
            case DigitalFootprintReportStatus.Eligible:
                _analytics.ButtonClicked(
                    "monitor_dashboard",
                    "monitor_osint_check",
                    "eligible"
                );
                break;
            case DigitalFootprintReportStatus.Outdated:
                _analytics.ButtonClicked(
                    "monitor_dashboard",
                    "monitor_osint_check",
                    "outdated"
                );
                break;
            case DigitalFootprintReportStatus.Failed:
                _analytics.ButtonClicked(
                    "monitor_dashboard",
                    "monitor_osint_try_again"
                );
                break;
            case DigitalFootprintReportStatus.Generated:
                _analytics.ButtonClicked(
                    "monitor_dashboard",
                    "monitor_osint_review"
                );
                break;
        }
    }
}
