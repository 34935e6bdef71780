/*
 * Drives the dark web monitor banner shown when leaks or suspicious transactions exist. Each
 * DarkWebMonitorStateUpdated message is handled by taking the summary, or an empty one when it is
 * absent. Then either the non-Pro path or the Pro path fills the two counts, the status and risk
 * texts, and the private target URL. The review-and-resolve command opens whichever URL the latest
 * update stored, so until one update has run, the button has only the initial empty string. Texts
 * come from translation keys, and URLs are read from the remote configuration at the moment of the
 * update.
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
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Settings;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.DarkWebMonitor.ViewModels;

internal class LeaksViewModel : Screen, IUiEventHandler<DarkWebMonitorStateUpdated>
{
    private readonly IUrlWithTrustPassLauncher _urlWithTrustPassLauncher;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly ILogger<LeaksViewModel> _logger;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly IDarkWebMonitorAccessStatus _darkWebMonitorAccessStatus;
    /// <summary>
    /// Target of the banner button; every handled update replaces it, in the non-Pro path and in
    /// each Pro branch.
    /// </summary>
    private string _urlToOpen = string.Empty;
    private int _unresolvedLeaksCount;
    private int _transactionAlertsCount;
    private string? _statusText;
    private string? _riskEvaluationText;
    private bool _isBusy;

    public LeaksViewModel(
        IUrlWithTrustPassLauncher urlWithTrustPassLauncher,
        ICommandFactory commandFactory,
        IBridaLiaAnalytics analytics,
        ILogger<LeaksViewModel> logger,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        IDarkWebMonitorAccessStatus darkWebMonitorAccessStatus)
    {
        _urlWithTrustPassLauncher = urlWithTrustPassLauncher;
        _analytics = analytics;
        _logger = logger;
        _remoteConfig = remoteConfig;
        _darkWebMonitorAccessStatus = darkWebMonitorAccessStatus;
        // Built once and never replaced, so the handler reads _urlToOpen at click time rather than
        // at construction.
        ReviewAndResolveCommand = commandFactory.Create(nameof(OnBannerButtonClick), OnBannerButtonClick);
    }

    public int UnresolvedLeaksCount
    {
        get => _unresolvedLeaksCount;
        set
        {
            // Equal values return early so bindings are notified only on a real change; every
            // property below follows this pattern, and the strings compare ordinally.
            if (_unresolvedLeaksCount == value)
            {
                return;
            }

            _unresolvedLeaksCount = value;
            NotifyOfPropertyChange();
        }
    }

    public int TransactionAlertsCount
    {
        get => _transactionAlertsCount;
        set
        {
            if (_transactionAlertsCount == value)
            {
                return;
            }

            _transactionAlertsCount = value;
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

    public ICommand ReviewAndResolveCommand { get; }

    public bool IsBusy
    {
        get => _isBusy;
        set
        {
            if (_isBusy == value)
            {
                return;
            }

            _isBusy = value;
            NotifyOfPropertyChange();
        }
    }

    public Task Handle(DarkWebMonitorStateUpdated message, CancellationToken cancellationToken)
    {
        // A message without a summary is treated as DarkWebMonitorSummary.Empty, so the rest of
        // the handler never sees a null summary.
        var summary = message.NewState.Summary ?? DarkWebMonitorSummary.Empty;

        if (!_darkWebMonitorAccessStatus.IsProEnabledForUser)
        {
            UpdateTextsForNonProUser(summary);
            return Task.CompletedTask;
        }

        // Both counts are stored first because UpdateTexts reads them back through the properties
        // to pick its branch.
        UnresolvedLeaksCount = summary.TotalUnresolvedBreaches;
        TransactionAlertsCount = summary.BankAccountAlerts;

        UpdateTexts();

        return Task.CompletedTask;
    }

    private void UpdateTextsForNonProUser(DarkWebMonitorSummary summary)
    {
        // Transaction alerts are forced to zero for non-Pro users, whatever the summary's bank
        // account alerts say.
        UnresolvedLeaksCount = summary.TotalUnresolvedBreaches;
        TransactionAlertsCount = 0;

        // Formatted after the count is assigned, so it uses the value just stored; for example, 4
        // unresolved breaches give the leaks-detected text formatted with 4.
        StatusText = DarkWebMonitorTranslationKeys
            .UcpDarkWebMonitorLeaksDetected.GetEnumFormattedValue(UnresolvedLeaksCount);
        RiskEvaluationText = DarkWebMonitorTranslationKeys.UcpDarkWebMonitorYouAreAtRisk.GetEnumValue();

        _urlToOpen = _remoteConfig.CurrentValue.DarkWebMonitorReviewResolveUrl;
    }

    private void UpdateTexts()
    {
        bool hasUnresolvedLeaks = UnresolvedLeaksCount > 0;
        bool hasTransactionAlerts = TransactionAlertsCount > 0;

        // There are three cases: only transaction alerts, only leaks, or anything else. The last
        // covers both counts positive and also both zero; with 3 leaks and 2 alerts it formats the
        // combined total 5.
        if (hasTransactionAlerts && !hasUnresolvedLeaks)
        {
            StatusText = GetTransactionAlertsText(TransactionAlertsCount);
            RiskEvaluationText = DarkWebMonitorTranslationKeys.MonitorAssessmentTransactionAlert.GetEnumValue();
            _urlToOpen = _remoteConfig.CurrentValue.MonitorTransactionAlertsUrl;
        }
        else if (hasUnresolvedLeaks && !hasTransactionAlerts)
        {
            StatusText = GetLeaksDetectedText(UnresolvedLeaksCount);
            RiskEvaluationText = DarkWebMonitorTranslationKeys.MonitorAssessmentDarkWebAlert.GetEnumValue();
            _urlToOpen = _remoteConfig.CurrentValue.MonitorDarkWebAlertsUrl;
        }
        else
        {
            StatusText = DarkWebMonitorTranslationKeys.MonitorStatusMultipleLeaksAndTransactionsDetected
                .GetEnumFormattedValue(UnresolvedLeaksCount + TransactionAlertsCount);
            RiskEvaluationText = DarkWebMonitorTranslationKeys.MonitorAssessmentMonitoringAlert.GetEnumValue();
            _urlToOpen = _remoteConfig.CurrentValue.MonitorTransactionAndDarkWebAlertsUrl;
        }
    }

    /// <summary>
    /// Exactly one item gets the singular text, and any other count gets the plural text formatted
    /// with it; 1 gives the single-transaction text, and 3 gives the multiple text with 3.
    /// </summary>
    private static string GetTransactionAlertsText(int count) =>
        count == 1
            ? DarkWebMonitorTranslationKeys.MonitorStatusSuspiciousTransactionDetected.GetEnumValue()
            : DarkWebMonitorTranslationKeys.MonitorStatusMultipleSuspiciousTransactionsDetected
                .GetEnumFormattedValue(count);

    /// <summary>
    /// Applies the same singular/plural rule as GetTransactionAlertsText, to data leaks.
    /// </summary>
    private static string GetLeaksDetectedText(int count) =>
        count == 1
            ? DarkWebMonitorTranslationKeys.MonitorStatusDataLeakDetected.GetEnumValue()
            : DarkWebMonitorTranslationKeys.MonitorStatusMultipleDataLeaksDetected
                .GetEnumFormattedValue(count);

    /// <summary>
    /// IsBusy is set before any work and cleared in finally, so it returns to false even if
    /// tracking or the launch throws. Tracking runs first, so the click is recorded even when
    /// opening the URL fails.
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
    /// Writes one user-journey log entry and one analytics button event with fixed screen and
    /// button identifiers.
    /// </summary>
    private void PublishTrackingEvents()
    {
        _logger.LogUserJourneyEvent("DarkWebMonitorReviewAndResolveButtonClicked");
        _analytics.ButtonClicked("DWM_homeScreen", "review_and_resolve_leaks");
    }
}
