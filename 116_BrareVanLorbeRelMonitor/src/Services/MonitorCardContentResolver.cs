/*
 * Builds the monitor card's content for a given placement from the navigation status, the latest
 * monitor data and the per-placement address sets in monitor settings. Resolve returns null while
 * the first fetch is still pending. Otherwise it maps the status to a card with a subheading key
 * and an action link chosen by placement. For unresolved alerts, GetAlertsUrl picks the dark web,
 * transaction or combined alerts link from the Pro-aware effective counts.
 */
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Monitor.Enums;
using BrareVan.LorbeRel.Monitor.Interfaces;
using BrareVan.LorbeRel.Monitor.Models;
using System.Diagnostics;

namespace BrareVan.LorbeRel.Monitor.Services;

internal class MonitorCardContentResolver : IMonitorCardContentResolver
{
    private readonly IMonitorNavigationStatusResolver _navigationStatusResolver;
    private readonly IMonitorManager _monitorManager;
    private readonly IMonitorAccessStatus _accessStatus;
    private readonly IOptionsMonitor<MonitorSettings> _monitorSettings;

    public MonitorCardContentResolver(
        IMonitorNavigationStatusResolver navigationStatusResolver,
        IMonitorManager monitorManager,
        IMonitorAccessStatus accessStatus,
        IOptionsMonitor<MonitorSettings> monitorSettings)
    {
        _navigationStatusResolver = navigationStatusResolver;
        _monitorManager = monitorManager;
        _accessStatus = accessStatus;
        _monitorSettings = monitorSettings;
    }

    public MonitorCardContent? Resolve(MonitorCardPlacement placement)
    {
        var data = _monitorManager.CurrentData;

        // No card is produced until the first fetch has a known status.
        if (IsAwaitingFirstFetch(data))
        {
            return null;
        }

        var navigationStatus = _navigationStatusResolver.Resolve();

        // AssetPending is shown as On with the manage link, and Off and Error carry no link. A
        // missing summary is replaced by MonitorSummary.Empty before the alerts link is chosen.
        return navigationStatus switch
        {
            MonitorNavigationStatus.Off => new MonitorCardContent(
                MonitorNavigationStatus.Off,
                MonitorTranslationKeys.MonitorCardSubheadingOff,
                ActionUrl: null),

            MonitorNavigationStatus.On or MonitorNavigationStatus.AssetPending => new MonitorCardContent(
                MonitorNavigationStatus.On,
                MonitorTranslationKeys.MonitorCardSubheadingOn,
                GetUrls(placement).ManageUrl),

            MonitorNavigationStatus.UnresolvedAlerts => new MonitorCardContent(
                MonitorNavigationStatus.UnresolvedAlerts,
                MonitorTranslationKeys.MonitorCardSubheadingUnresolvedAlerts,
                GetAlertsUrl(placement, data.Summary ?? MonitorSummary.Empty)),

            MonitorNavigationStatus.Error => new MonitorCardContent(
                MonitorNavigationStatus.Error,
                MonitorTranslationKeys.MonitorCardSubheadingFailedToLoad,
                ActionUrl: null),

            _ => throw new UnreachableException($"Unhandled {nameof(MonitorNavigationStatus)}: {navigationStatus}")
        };
    }

    /// <summary>
    /// True only when the feature is available and no fetch status is known yet, so an unavailable
    /// feature never waits.
    /// </summary>
    private bool IsAwaitingFirstFetch(MonitorData data)
        => _accessStatus.IsFeatureAvailable && data.FetchStatus == FetchStatus.Unknown;

    private string GetAlertsUrl(MonitorCardPlacement placement, MonitorSummary summary)
    {
        var isProEnabledForUser = _accessStatus.IsProEnabledForUser;
        var darkWebAlerts = summary.GetEffectiveUnresolvedLeaksCount(isProEnabledForUser) > 0;
        var transactionAlerts = summary.GetEffectiveTransactionAlertsCount(isProEnabledForUser) > 0;
        var urls = GetUrls(placement);

        // E.g. 2 leaks and 0 transaction alerts give the dark web link. When neither count is
        // above zero, the combined link is the fallback.
        return (darkWebAlerts, transactionAlerts) switch
        {
            (true, true) => urls.CombinedAlertsUrl,
            (true, false) => urls.DarkWebAlertsUrl,
            (false, true) => urls.TransactionAlertsUrl,
            _ => urls.CombinedAlertsUrl
        };
    }

    /// <summary>
    /// Each placement has its own address set in monitor settings, read fresh on every call; any
    /// other placement throws.
    /// </summary>
    private MonitorCardUrls GetUrls(MonitorCardPlacement placement) => placement switch
    {
        MonitorCardPlacement.HomeDashboard => _monitorSettings.CurrentValue.HomeDashboardCard,
        MonitorCardPlacement.ProductHub => _monitorSettings.CurrentValue.ProductHubCard,
        _ => throw new UnreachableException($"Unhandled {nameof(MonitorCardPlacement)}: {placement}")
    };
}
