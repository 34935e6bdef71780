/*
 * Reduces the current monitor data and access status to a single MonitorState. Without feature
 * access the result is NotSubscribed. Without a summary it is Loading, or Error if the last fetch
 * failed. With a summary, the unresolved leak and transaction alert counts pick the alert kind,
 * and only when both are zero does ResolveQuietState choose among the off, transaction-off and
 * clean states.
 */
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Monitor.Enums;
using BrareVan.LorbeRel.Monitor.Interfaces;
using BrareVan.LorbeRel.Monitor.Models;

namespace BrareVan.LorbeRel.Monitor.Services;

internal class MonitorStateResolver : IMonitorStateResolver
{
    private readonly IMonitorManager _monitorManager;
    private readonly IMonitorAccessStatus _featureAccessStatus;

    public MonitorStateResolver(IMonitorManager monitorManager, IMonitorAccessStatus featureAccessStatus)
    {
        _monitorManager = monitorManager;
        _featureAccessStatus = featureAccessStatus;
    }

    public MonitorState Resolve()
    {
        if (!_featureAccessStatus.IsFeatureAvailable)
        {
            return new MonitorState(MonitorStateKind.NotSubscribed);
        }

        var data = _monitorManager.CurrentData;
        var isFetchFailed = data.FetchStatus == FetchStatus.Failed;

        if (data.Summary is not { } summary)
        {
            if (!isFetchFailed)
            {
                return new MonitorState(MonitorStateKind.Loading);
            }

            return new MonitorState(MonitorStateKind.Error)
            {
                IsRefreshFailed = true,
            };
        }
        // A null EffectiveIsEnabled is treated as disabled, which only affects the quiet-state
        // choice.
        var enabled = data.EffectiveIsEnabled ?? false;

        var isProEnabledForUser = _featureAccessStatus.IsProEnabledForUser;
        var unresolved = summary.GetEffectiveUnresolvedLeaksCount(isProEnabledForUser);
        var transaction = summary.GetEffectiveTransactionAlertsCount(isProEnabledForUser);
        // For example, 3 unresolved and 2 transaction alerts give CombinedAlert(3, 2), 3 and 0
        // give DarkWebAlert(3, 0), and 0 and 0 fall through to the quiet state.
        var baseState = (unresolved, transaction) switch
        {
            ( > 0, > 0) => new MonitorState(MonitorStateKind.CombinedAlert, unresolved, transaction),
            ( > 0, _) => new MonitorState(MonitorStateKind.DarkWebAlert, unresolved, 0),
            (_, > 0) => new MonitorState(MonitorStateKind.TransactionAlert, 0, transaction),
            _ => ResolveQuietState(summary, isProEnabledForUser, enabled),
        };

        // When a fetch fails but an earlier summary exists, the summary-based state is kept and
        // flagged as refresh-failed.
        return baseState with { IsRefreshFailed = isFetchFailed };
    }

    private static MonitorState ResolveQuietState(MonitorSummary summary, bool isProEnabledForUser, bool isMonitoringEnabled)
    {
        if (!summary.IsDarkWebMonitoringOn(isProEnabledForUser))
        {
            // If dark-web monitoring is off, the overall enabled flag decides between
            // DarkWebMonitorOff (monitoring on) and MonitoringOff.
            return new MonitorState(isMonitoringEnabled ? MonitorStateKind.DarkWebMonitorOff : MonitorStateKind.MonitoringOff);
        }

        // Bank-account monitoring is checked only for pro users.
        if (isProEnabledForUser && !summary.IsBankAccountMonitoringOn())
        {
            return new MonitorState(MonitorStateKind.TransactionMonitoringOff);
        }

        return new MonitorState(MonitorStateKind.Clean);
    }
}
