/*
 * Works out the monitor's navigation status from feature access and the latest monitor data. The
 * checks run in order: feature unavailable, failed fetch, no summary, no monitoring on, and then
 * alerts and pending assets. Every count and on/off check comes from the summary's effective
 * getters, which take the Pro flag.
 */
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Monitor.Enums;
using BrareVan.LorbeRel.Monitor.Interfaces;

namespace BrareVan.LorbeRel.Monitor.Services;

internal class MonitorNavigationStatusResolver : IMonitorNavigationStatusResolver
{
    private readonly IMonitorManager _monitorManager;
    private readonly IMonitorAccessStatus _featureAccessStatus;

    public MonitorNavigationStatusResolver(
        IMonitorManager monitorManager,
        IMonitorAccessStatus featureAccessStatus)
    {
        _monitorManager = monitorManager;
        _featureAccessStatus = featureAccessStatus;
    }

    public MonitorNavigationStatus Resolve()
    {
        if (!_featureAccessStatus.IsFeatureAvailable)
        {
            return MonitorNavigationStatus.Off;
        }

        var data = _monitorManager.CurrentData;
        if (data.FetchStatus == FetchStatus.Failed)
        {
            return MonitorNavigationStatus.Error;
        }

        var summary = data.Summary;
        // A fetch that did not fail but gave no summary is treated as Off.
        if (summary is null)
        {
            return MonitorNavigationStatus.Off;
        }

        var isProEnabledForUser = _featureAccessStatus.IsProEnabledForUser;
        if (!IsAnyMonitoringOn(summary, isProEnabledForUser))
        {
            return MonitorNavigationStatus.Off;
        }

        var hasAlerts = summary.GetEffectiveUnresolvedLeaksCount(isProEnabledForUser) +
                        summary.GetEffectiveTransactionAlertsCount(isProEnabledForUser) > 0;
        var hasPendingAssets = summary.GetEffectivePendingAssetsCount(isProEnabledForUser) > 0;

        // Alerts outrank pending assets; e.g. one leak plus two pending assets gives
        // UnresolvedAlerts, and no alerts with two pending assets gives AssetPending.
        return hasAlerts switch
        {
            true => MonitorNavigationStatus.UnresolvedAlerts,
            _ when hasPendingAssets => MonitorNavigationStatus.AssetPending,
            _ => MonitorNavigationStatus.On
        };
    }

    /// <summary>
    /// Bank account monitoring counts only for Pro users, while dark web monitoring is checked with
    /// the Pro flag passed through.
    /// </summary>
    private static bool IsAnyMonitoringOn(MonitorSummary summary, bool isProEnabledForUser)
        => summary.IsDarkWebMonitoringOn(isProEnabledForUser) ||
           (isProEnabledForUser && summary.IsBankAccountMonitoringOn());
}
