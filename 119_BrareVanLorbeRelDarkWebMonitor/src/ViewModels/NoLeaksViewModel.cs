/*
 * Drives the dark web monitor banner shown when nothing has been found, prompting the user to
 * extend monitoring. Each DarkWebMonitorStateUpdated message first checks Pro access. Non-Pro
 * users get fixed texts. Pro users get texts chosen by whether dark web and bank account
 * monitoring are on in the summary. Every path sets the status, risk and button texts,
 * IsFullyEnabled, and the private URL that the banner command opens later.
 */
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.DarkWebMonitor.Enums;
using BrareVan.LorbeRel.DarkWebMonitor.Extensions;
using BrareVan.LorbeRel.DarkWebMonitor.Interfaces;
using BrareVan.LorbeRel.DarkWebMonitor.Models;
using BrareVan.LorbeRel.DarkWebMonitor.Models.Notifications;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Settings;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.DarkWebMonitor.ViewModels;

internal class NoLeaksViewModel : Screen, IUiEventHandler<DarkWebMonitorStateUpdated>
{
    private readonly IUrlWithTrustPassLauncher _urlWithTrustPassLauncher;
    private readonly ILogger<NoLeaksViewModel> _logger;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly IDarkWebMonitorAccessStatus _darkWebMonitorAccessStatus;
    private bool _isBusy;
    private string? _statusText;
    private string? _riskEvaluationText;
    private string? _buttonText;
    private bool _isFullyEnabled;
    /// <summary>
    /// Starts empty and is set on every handled update; the command opens whatever value is here at
    /// the time of the click.
    /// </summary>
    private string _urlToOpen = string.Empty;

    public NoLeaksViewModel(
        IUrlWithTrustPassLauncher urlWithTrustPassLauncher,
        ICommandFactory commandFactory,
        ILogger<NoLeaksViewModel> logger,
        IBridaLiaAnalytics analytics,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        IDarkWebMonitorAccessStatus darkWebMonitorAccessStatus)
    {
        _urlWithTrustPassLauncher = urlWithTrustPassLauncher;
        _logger = logger;
        _analytics = analytics;
        _remoteConfig = remoteConfig;
        _darkWebMonitorAccessStatus = darkWebMonitorAccessStatus;
        // Whatever its name, the command opens the URL chosen by the last update, which in the Pro
        // path may be a turn-on or add-bank-account target rather than an email page.
        AddEmailsCommand = commandFactory.Create(nameof(OnBannerButtonClick), OnBannerButtonClick);
    }

    public ICommand AddEmailsCommand { get; }

    public bool IsBusy
    {
        get => _isBusy;
        set
        {
            // Unchanged values return early so bindings see only real changes; the string
            // properties below compare ordinally.
            if (_isBusy == value)
            {
                return;
            }

            _isBusy = value;
            NotifyOfPropertyChange();
        }
    }

    public string? StatusText
    {
        get => _statusText;
        set
        {
            if (string.Equals(_statusText, value, StringComparison.Ordinal))
            {
                return;
            }

            _statusText = value;
            NotifyOfPropertyChange();
        }
    }

    public string? RiskEvaluationText
    {
        get => _riskEvaluationText;
        set
        {
            if (string.Equals(_riskEvaluationText, value, StringComparison.Ordinal))
            {
                return;
            }

            _riskEvaluationText = value;
            NotifyOfPropertyChange();
        }
    }

    public string? ButtonText
    {
        get => _buttonText;
        set
        {
            if (string.Equals(_buttonText, value, StringComparison.Ordinal))
            {
                return;
            }

            _buttonText = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsFullyEnabled
    {
        get => _isFullyEnabled;
        set
        {
            if (_isFullyEnabled == value)
            {
                return;
            }

            _isFullyEnabled = value;
            NotifyOfPropertyChange();
        }
    }

    public Task Handle(DarkWebMonitorStateUpdated message, CancellationToken cancellationToken)
    {
        // Access is checked before the summary is read, so the non-Pro path ignores the message
        // content entirely.
        var isProEnabled = _darkWebMonitorAccessStatus.IsProEnabledForUser;
        if (!isProEnabled)
        {
            UpdateTextsForNonProUser();
            return Task.CompletedTask;
        }

        var summary = message.NewState.Summary ?? DarkWebMonitorSummary.Empty;
        // This line is only reached when isProEnabled is true, so the call always receives true.
        var isDarkWebMonitorOn = summary.IsDarkWebMonitoringOn(isProEnabled);
        var isBankAccountMonitoringOn = summary.IsBankAccountMonitoringOn();

        UpdateTexts(isDarkWebMonitorOn, isBankAccountMonitoringOn);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Non-Pro users are shown as fully enabled with no leaks, and their button leads to the
    /// configured add-email-addresses page.
    /// </summary>
    private void UpdateTextsForNonProUser()
    {
        IsFullyEnabled = true;

        StatusText = DarkWebMonitorTranslationKeys.UcpDarkWebMonitorIsActive.GetEnumValue();
        RiskEvaluationText = DarkWebMonitorTranslationKeys.UcpDarkWebMonitorNoLeaksDetected.GetEnumValue();
        ButtonText = DarkWebMonitorTranslationKeys
            .UcpDarkWebMonitorAddEmailAddresses.GetEnumValue();

        _urlToOpen = _remoteConfig.CurrentValue.DarkWebMonitorAddEmailAddressesUrl;
    }

    private void UpdateTexts(bool isDarkWebMonitorOn, bool isBankAccountMonitoringOn)
    {
        // Fully enabled only when both kinds of monitoring are on; for example, dark web on with
        // bank monitoring off gives false.
        IsFullyEnabled = isDarkWebMonitorOn && isBankAccountMonitoringOn;

        // Dark web monitoring is off but bank monitoring is on, so the user is prompted to turn
        // dark web monitoring on.
        if (!isDarkWebMonitorOn && isBankAccountMonitoringOn)
        {
            StatusText = DarkWebMonitorTranslationKeys.MonitorStatusFindOutDataAppearedInLeaks.GetEnumValue();
            RiskEvaluationText = DarkWebMonitorTranslationKeys.UcpDarkWebMonitorIsOff.GetEnumValue();
            ButtonText = DarkWebMonitorTranslationKeys.TurnOnText.GetEnumValue();
            _urlToOpen = _remoteConfig.CurrentValue.MonitorNoTransactionOrDarkWebAlerstUrl;
        }
        else if (isDarkWebMonitorOn && !isBankAccountMonitoringOn)
        {
            // Dark web monitoring is on but bank monitoring is off, so the user is prompted to add
            // a bank account.
            StatusText = DarkWebMonitorTranslationKeys.MonitorStatusSpotSignsOfFraud.GetEnumValue();
            RiskEvaluationText = DarkWebMonitorTranslationKeys.MonitorAssessmentTransactionMonitoringOff.GetEnumValue();
            ButtonText = DarkWebMonitorTranslationKeys.MonitorAddbankAccount.GetEnumValue();
            _urlToOpen = _remoteConfig.CurrentValue.MonitorTransactionMonitoringOffUrl;
        }
        else
        {
            // Reached when both are on or both are off. Both cases show the no-alerts texts, and
            // only IsFullyEnabled tells them apart. The URL is the same one used when dark web
            // monitoring is off.
            StatusText = DarkWebMonitorTranslationKeys.MonitorStatusNoAlerts.GetEnumValue();
            RiskEvaluationText = DarkWebMonitorTranslationKeys.MonitorAssessmentActive.GetEnumValue();
            ButtonText = DarkWebMonitorTranslationKeys.DarkWebMonitorAddAssets.GetEnumValue();
            _urlToOpen = _remoteConfig.CurrentValue.MonitorNoTransactionOrDarkWebAlerstUrl;
        }
    }

    /// <summary>
    /// IsBusy is set first and cleared in finally, so the busy state ends even if tracking or the
    /// launch throws.
    /// </summary>
    private async Task OnBannerButtonClick(CancellationToken cancellationToken)
    {
        IsBusy = true;

        try
        {
            PublishTrackingEvents();

            await _urlWithTrustPassLauncher.OpenUrlWithTrustPass(_urlToOpen);
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// Records the click under its own journey event name and the add_email analytics identifier.
    /// </summary>
    private void PublishTrackingEvents()
    {
        _logger.LogUserJourneyEvent("DarkWebMonitorAddEmailsButtonClicked");
        _analytics.ButtonClicked("DWM_homeScreen", "add_email");
    }
}
