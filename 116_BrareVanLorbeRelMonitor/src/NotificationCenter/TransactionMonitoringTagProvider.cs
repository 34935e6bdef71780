/*
 * Supplies the notification topic tag for transaction monitoring and keeps it in step with Monitor
 * data. GetTopics returns nothing when the pillar is off and otherwise one tag chosen from the
 * flag in the settings store. Handle recomputes the flag when Monitor data updates, under a lock.
 * It writes the flag and publishes a resubscribe event only when the value changed. The settings
 * store is the state these two paths share.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Monitor.Models;
using LorbeRel.Core.Models.Notifications.Popups;

namespace BrareVan.LorbeRel.Monitor.NotificationCenter;

/// <summary>
/// Provides a notification subscription topic based on the current Transaction Monitoring state.
/// <para/>
/// When <see cref="MonitorDataUpdated"/> fires and the resolved transaction monitoring state
/// differs from the stored value, stores the new value and publishes
/// <see cref="NotificationCenterResubscribed"/> so the notification-center
/// service reconnects under the new topic list.
/// </summary>
internal class TransactionMonitoringTagProvider :
    INotificationSubscriptionTopicProvider,
    IEventHandler<MonitorDataUpdated>
{
    /// <summary>
    /// Exactly one of these two tags is returned while the pillar is enabled.
    /// </summary>
    private const string FeatureOnTag = "transaction_monitoring";
    private const string FeatureOffTag = "tm-off";

    /// <summary>
    /// Serializes Handle calls so two updates cannot both read the old stored value and publish
    /// twice. GetTopics does not take this lock.
    /// </summary>
    private readonly AsyncLock _asyncLock;
    private readonly IMonitorStateSettingsStore _settingsStore;
    private readonly IMonitorManager _monitorManager;
    private readonly IEventFacade _eventFacade;
    private readonly IOptionsMonitor<MonitorFeatureConfig> _featureConfig;
    private readonly ILogger<TransactionMonitoringTagProvider> _logger;

    public TransactionMonitoringTagProvider(
        IMonitorStateSettingsStore settingsStore,
        IMonitorManager monitorManager,
        IEventFacade eventFacade,
        IOptionsMonitor<MonitorFeatureConfig> featureConfig,
        ILogger<TransactionMonitoringTagProvider> logger)
    {
        _asyncLock = new AsyncLock();
        _settingsStore = settingsStore;
        _monitorManager = monitorManager;
        _eventFacade = eventFacade;
        _featureConfig = featureConfig;
        _logger = logger;
    }

    public async Task<string[]> GetTopics()
    {
        try
        {
            if (!_featureConfig.CurrentValue.IsMonitorPillarEnabled)
            {
                // An empty list means no transaction monitoring topic is subscribed at all.
                return [];
            }

            return await _settingsStore.GetIsTransactionMonitoringOn()
                ? [FeatureOnTag]
                : [FeatureOffTag];
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get transaction monitoring tag to subscribe");
            // On a store failure the off tag is still returned, so the subscription keeps a topic,
            // for example ["tm-off"].
            return [FeatureOffTag];
        }
    }

    public async System.Threading.Tasks.Task Handle(MonitorDataUpdated notification, CancellationToken cancellationToken)
    {
        using (await _asyncLock.LockAsync(cancellationToken))
        {
            if (!_featureConfig.CurrentValue.IsMonitorPillarEnabled)
            {
                return;
            }

            var monitorData = _monitorManager.CurrentData;
            if (monitorData.FetchStatus == FetchStatus.Failed)
            {
                // A failed fetch is ignored, so the stored flag stays unchanged.
                return;
            }

            // Both parts must be exactly true, and null counts as off: EffectiveIsEnabled true
            // with a null Summary gives false.
            var isTransactionMonitoringOn = monitorData.EffectiveIsEnabled == true
                && monitorData.Summary?.IsBankAccountMonitoringOn() == true;
            var storedState = await _settingsStore.GetIsTransactionMonitoringOn();

            // When the value is unchanged there is no write and no resubscribe.
            if (isTransactionMonitoringOn == storedState)
            {
                return;
            }

            // The value is stored before the event is published, so any GetTopics call after the
            // publish already sees the new tag.
            await _settingsStore.SetIsTransactionMonitoringOn(isTransactionMonitoringOn);
            _logger.LogInformation(
                "Transaction monitoring topic flag changed to {IsTransactionMonitoringOn}",
                isTransactionMonitoringOn);

            await _eventFacade.Publish(new NotificationCenterResubscribed(), cancellationToken);
        }
    }
}
