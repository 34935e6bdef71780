/*
 * Turns the current monitor state into the text keys, link and button action of the monitor
 * banner. Resolve asks the state resolver once, matches the state in a fixed order and passes it
 * to one private builder per banner kind. Builders read remote addresses through CurrentValue when
 * they are called. The Clean and DarkWebAlert banners also check the user's Pro access to choose
 * their wording or link. Keys become strings through GetEnumValue, or through
 * GetEnumFormattedValue when a count must be inserted.
 */
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings.Options.Localized;
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Monitor.Enums;
using BrareVan.LorbeRel.Monitor.Interfaces;
using BrareVan.LorbeRel.Monitor.Models;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Core.Models.Settings;
using System.Diagnostics;

namespace BrareVan.LorbeRel.Monitor.Services;

internal class MonitorBannerContentResolver : IMonitorBannerContentResolver
{
    private readonly IMonitorStateResolver _monitorStateResolver;
    private readonly IMonitorAccessStatus _accessStatus;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly IOptionsMonitor<MonitorSettings> _monitorSettings;

    public MonitorBannerContentResolver(
        IMonitorStateResolver monitorStateResolver,
        IMonitorAccessStatus accessStatus,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        IOptionsMonitor<MonitorSettings> monitorSettings)
    {
        _monitorStateResolver = monitorStateResolver;
        _accessStatus = accessStatus;
        _remoteConfig = remoteConfig;
        _monitorSettings = monitorSettings;
    }

    /// <summary>
    /// Read on each access, so every banner that is built picks up the latest remote configuration.
    /// </summary>
    private RemoteConfigDto Config => _remoteConfig.CurrentValue;

    public MonitorBannerContent Resolve()
    {
        var state = _monitorStateResolver.Resolve();

        // Patterns are tried top to bottom, so a failed refresh shows the error banner whatever
        // the state kind is. Loading, NotSubscribed, MonitoringOff and DarkWebMonitorOff share the
        // monitoring-off wording and differ only in kind, action and link. The combined banner
        // gets the sum of both counts, e.g. 2 leaks and 3 transaction alerts give 5. A kind with
        // no arm throws UnreachableException.
        return state switch
        {
            { IsRefreshFailed: true } => Error(),
            { Kind: MonitorStateKind.Loading } => MonitoringOff(
                MonitorStateKind.Loading,
                MonitorBannerAction.OpenUrl,
                Config.MonitorNoTransactionOrDarkWebAlerstUrl),
            { Kind: MonitorStateKind.Error } => Error(),
            { Kind: MonitorStateKind.NotSubscribed } => MonitoringOff(
                MonitorStateKind.NotSubscribed,
                MonitorBannerAction.OpenUrl,
                Config.MonitorNoSubscriptionUrl),
            { Kind: MonitorStateKind.MonitoringOff } => MonitoringOff(
                MonitorStateKind.MonitoringOff,
                MonitorBannerAction.EnableMonitoring,
                url: null),
            { Kind: MonitorStateKind.DarkWebMonitorOff } => MonitoringOff(
                MonitorStateKind.DarkWebMonitorOff,
                MonitorBannerAction.OpenUrl,
                Config.MonitorNoTransactionOrDarkWebAlerstUrl),
            { Kind: MonitorStateKind.TransactionMonitoringOff } => TransactionMonitoringOff(),
            { Kind: MonitorStateKind.Clean } => Clean(),
            { Kind: MonitorStateKind.DarkWebAlert } => DarkWebAlert(state.UnresolvedLeaksCount),
            { Kind: MonitorStateKind.TransactionAlert } => TransactionAlert(state.TransactionAlertsCount),
            { Kind: MonitorStateKind.CombinedAlert } => CombinedAlert(state.UnresolvedLeaksCount + state.TransactionAlertsCount),
            { Kind: var kind } => throw new UnreachableException($"Unhandled {nameof(MonitorStateKind)}: {kind}")
        };
    }

    /// <summary>
    /// Uses only its arguments: the title, subtitle and button text are the same for every state
    /// routed here. MonitoringOff is the one caller that passes a null url, together with the
    /// EnableMonitoring action.
    /// </summary>
    private static MonitorBannerContent MonitoringOff(MonitorStateKind state, MonitorBannerAction action, string url)
        => new(
            state,
            Title: MonitorTranslationKeys.UcpDarkWebMonitorIsOff.GetEnumValue(),
            Subtitle: MonitorTranslationKeys.MonitorStatusGetInstantLeakAlerts.GetEnumValue(),
            ButtonText: MonitorTranslationKeys.TurnOnText.GetEnumValue(),
            Url: url,
            Action: action);

    /// <summary>
    /// Links to the transaction-monitoring-off address from remote config with the OpenUrl action.
    /// </summary>
    private MonitorBannerContent TransactionMonitoringOff()
        => new(
            MonitorStateKind.TransactionMonitoringOff,
            Title: MonitorTranslationKeys.MonitorAssessmentTransactionMonitoringOff.GetEnumValue(),
            Subtitle: MonitorTranslationKeys.MonitorStatusScanTransactionsForFraud.GetEnumValue(),
            ButtonText: MonitorTranslationKeys.TurnOnText.GetEnumValue(),
            Url: Config.MonitorTransactionMonitoringOffUrl,
            Action: MonitorBannerAction.OpenUrl);

    private MonitorBannerContent Clean()
    {
        // Pro users get wording that covers both leaks and transactions, plus the combined alerts
        // link. Other users get leaks-only wording and the add-email-addresses link.
        var isProUser = _accessStatus.IsProEnabledForUser;

        return new(
            MonitorStateKind.Clean,
            Title: MonitorTranslationKeys.MonitorAssessmentAllClear.GetEnumValue(),
            Subtitle: isProUser
                ? MonitorTranslationKeys.MonitorStatusNoLeaksOrTransactionsDetected.GetEnumValue()
                : MonitorTranslationKeys.UcpDarkWebMonitorNoLeaksDetected.GetEnumValue(),
            ButtonText: MonitorTranslationKeys.DarkWebMonitorAddAssets.GetEnumValue(),
            Url: isProUser
                ? Config.MonitorNoTransactionOrDarkWebAlerstUrl
                : Config.DarkWebMonitorAddEmailAddressesUrl,
            Action: MonitorBannerAction.OpenUrl);
    }

    private MonitorBannerContent DarkWebAlert(int leaksCount)
    {
        var isProUser = _accessStatus.IsProEnabledForUser;

        // A count of exactly 1 picks the singular text. Any other count, including 0, uses the
        // plural text with the count inserted. Pro users go to the monitor dark web alerts link
        // and other users to the review-and-resolve link.
        return new(
            MonitorStateKind.DarkWebAlert,
            Title: MonitorTranslationKeys.MonitorAssessmentDataExposed.GetEnumValue(),
            Subtitle: leaksCount == 1
                ? MonitorTranslationKeys.MonitorStatusLeakDetected.GetEnumValue()
                : MonitorTranslationKeys.MonitorStatusMultipleLeaksDetected.GetEnumFormattedValue(leaksCount),
            ButtonText: MonitorTranslationKeys.UcpDarkWebMonitorReviewAndResolve.GetEnumValue(),
            Url: isProUser ? Config.MonitorDarkWebAlertsUrl : Config.DarkWebMonitorReviewResolveUrl,
            Action: MonitorBannerAction.OpenUrl);
    }

    /// <summary>
    /// Chooses singular or plural text from alertsCount in the same way as DarkWebAlert, but the
    /// link does not depend on Pro access.
    /// </summary>
    private MonitorBannerContent TransactionAlert(int alertsCount)
        => new(
            MonitorStateKind.TransactionAlert,
            Title: MonitorTranslationKeys.MonitorAssessmentBankAccountAtRisk.GetEnumValue(),
            Subtitle: alertsCount == 1
                ? MonitorTranslationKeys.MonitorStatusSuspiciousTransactionDetected.GetEnumValue()
                : MonitorTranslationKeys.MonitorStatusMultipleSuspiciousTransactionsDetected.GetEnumFormattedValue(alertsCount),
            ButtonText: MonitorTranslationKeys.UcpDarkWebMonitorReviewAndResolve.GetEnumValue(),
            Url: Config.MonitorTransactionAlertsUrl,
            Action: MonitorBannerAction.OpenUrl);

    /// <summary>
    /// Always uses the formatted plural-style text, even for a total of 1, because no singular key
    /// is chosen here.
    /// </summary>
    private MonitorBannerContent CombinedAlert(int totalAlertsCount)
        => new(
            MonitorStateKind.CombinedAlert,
            Title: MonitorTranslationKeys.MonitorAssessmentAccountsAtRisk.GetEnumValue(),
            Subtitle: MonitorTranslationKeys.MonitorStatusCombinedAlertsDetected.GetEnumFormattedValue(totalAlertsCount),
            ButtonText: MonitorTranslationKeys.UcpDarkWebMonitorReviewAndResolve.GetEnumValue(),
            Url: Config.MonitorTransactionAndDarkWebAlertsUrl,
            Action: MonitorBannerAction.OpenUrl);

    /// <summary>
    /// Sets the Refetch action with no button link. The footer link is the support center address
    /// from monitor settings, taken through GetCurrent.
    /// </summary>
    private MonitorBannerContent Error()
        => new(
            MonitorStateKind.Error,
            Title: MonitorTranslationKeys.MonitorErrorBannerHeading.GetEnumValue(),
            Subtitle: MonitorTranslationKeys.MonitorErrorBannerSubheading.GetEnumValue(),
            ButtonText: MonitorTranslationKeys.MonitorErrorBannerTryAgain.GetEnumValue(),
            Url: null,
            Action: MonitorBannerAction.Refetch,
            FooterUrlText: MonitorTranslationKeys.MonitorErrorBannerVisitSupportCenter.GetEnumValue(),
            FooterUrl: _monitorSettings.CurrentValue.VisitSupportCenterUrl.GetCurrent());
}
