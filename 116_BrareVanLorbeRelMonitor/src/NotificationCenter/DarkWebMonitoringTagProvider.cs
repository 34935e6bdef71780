using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Monitor.Messages;
using BrareVan.LorbeRel.Monitor.Models;
using LorbeRel.Core.Models.Notifications.Popups;

namespace BrareVan.LorbeRel.Monitor.NotificationCenter;

/// <summary>
/// Exposes a binary <c>DWM ON/OFF</c> notification-center topic based on the dark-web monitoring feature state.
/// <para>
/// Resubscribes only when the effective dark-web monitoring state (<c>summary.IsDarkWebMonitoringOn</c>) changes between
/// the previously stored value and the current one. Fetch failures and data-driven updates that do not alter the effective state do not
/// trigger resubscription.
/// </para>
/// </summary>
internal class DarkWebMonitoringTagProvider : INotificationSubscriptionTopicProvider, IEventHandler<MonitorDataUpdated>
{
    /// <summary>Tag used when DWM is on.</summary>
    private const string FeatureOnTag = "dark_web_monitor_v2";

    /// <summary>Tag used when DWM is off.</summary>
    private const string FeatureOffTag = "dwm-off";

    /// <summary>
    /// Serialises Handle so two updates cannot both read the old stored flag and both publish a
    /// resubscription.
    /// </summary>
    private readonly AsyncLock _asyncLock = new();
    private readonly IMonitorStateSettingsStore _settingsStore;
    private readonly IMonitorManager _monitorManager;
    private readonly IMonitorAccessStatus _accessStatus;
    private readonly IEventFacade _eventFacade;
    private readonly IOptionsMonitor<MonitorFeatureConfig> _featureConfig;
    private readonly ILogger<DarkWebMonitoringTagProvider> _logger;

    public DarkWebMonitoringTagProvider(
        IMonitorStateSettingsStore settingsStore,
        IMonitorManager monitorManager,
        IMonitorAccessStatus accessStatus,
        IEventFacade eventFacade,
        IOptionsMonitor<MonitorFeatureConfig> featureConfig,
        ILogger<DarkWebMonitoringTagProvider> logger)
    {
        _settingsStore = settingsStore;
        _monitorManager = monitorManager;
        _accessStatus = accessStatus;
        _eventFacade = eventFacade;
        _featureConfig = featureConfig;
        _logger = logger;
    }

    public async Task<string[]> GetTopics()
    {
        try
        {
            // With the monitor pillar disabled no tag is subscribed at all, not even the off tag.
            if (!_featureConfig.CurrentValue.IsMonitorPillarEnabled)
            {
                return Array.Empty<string>();
            }

            var isDwmMonitoringOn = await _settingsStore.GetIsDwmMonitoringOn();
            return isDwmMonitoringOn ? [FeatureOnTag] : [FeatureOffTag];
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get dark web monitoring tag to subscribe");
            // On any failure the off tag is returned, so the subscription falls back to the off
            // topic.
            return [FeatureOffTag];
        }
    }

    public async Task Handle(MonitorDataUpdated notification, CancellationToken cancellationToken)
    {
        using var _ = await _asyncLock.LockAsync(cancellationToken);

        if (!_featureConfig.CurrentValue.IsMonitorPillarEnabled)
        {
            return;
        }

        var data = _monitorManager.CurrentData;

        // If fetch failed, just do nothing. We keep the resubscribe marker as is
        if (data.FetchStatus == FetchStatus.Failed)
        {
            return;
        }

        // Both the overall enabled flag and the summary must be present and true; a null flag or
        // missing summary counts as off.
        var isDwmMonitoringOn = data.EffectiveIsEnabled == true
            && data.Summary?.IsDarkWebMonitoringOn(_accessStatus.IsProEnabledForUser) == true;
        var isDwmMonitoringOnBeforeRefresh = await _settingsStore.GetIsDwmMonitoringOn();

        // Publishing only on a change keeps repeated updates with the same effective state from
        // resubscribing.
        if (isDwmMonitoringOn == isDwmMonitoringOnBeforeRefresh)
        {
            return;
        }

        // The flag is stored before publishing, so a resubscription that calls GetTopics reads the
        // new value.
        await _settingsStore.SetIsDwmMonitoringOn(isDwmMonitoringOn);
        _logger.LogInformation("Dark web monitoring topic flag changed to {IsDwmMonitoringOn}", isDwmMonitoringOn);

        await _eventFacade.Publish(new NotificationCenterResubscribed(), cancellationToken);
    }
}
