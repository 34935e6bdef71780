/*
 * Owns the current MonitorData snapshot, refreshes it through the API adapter, and publishes
 * events when it changes. Concurrent refresh requests share one in-flight task guarded by a plain
 * lock. State swaps are serialised by an async lock, so the comparison and the assignment happen
 * together. After a real change a MonitorDataUpdated event is published, and a resubscribe event
 * follows when the effective enabled flag changes.
 */
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Concurrency;
using LorbeRel.Core.Models.Notifications.Popups;
using System.Threading;

namespace BrareVan.LorbeRel.Monitor.Data;

internal class MonitorManager : IMonitorManager
{
    private readonly AsyncLock _asyncLock = new();
    private readonly object _refreshGate = new object();
    private readonly IMonitorApiAdapter _apiAdapter;
    private readonly IEventFacade _eventFacade;
    private readonly IMonitorAccessStatus _featureAccessStatus;

    private Task<bool>? _inFlightRefresh;

    public MonitorManager(
        IMonitorApiAdapter apiAdapter,
        IEventFacade eventFacade,
        IMonitorAccessStatus featureAccessStatus)
    {
        _apiAdapter = apiAdapter;
        _eventFacade = eventFacade;
        _featureAccessStatus = featureAccessStatus;

        CurrentData = MonitorData.Empty;
    }

    public MonitorData CurrentData { get; private set; }

    public Task<bool> TryRefreshState()
    {
        lock (_refreshGate)
        {
            // A caller arriving while a refresh is running gets that same task instead of starting
            // another one.
            return _inFlightRefresh ??= Task.Run(RunRefresh);
        }
    }

    public async Task<bool> TryEnableFeature()
    {
        return await _apiAdapter.TryEnableSubscriptions();
    }

    public async Task Reset()
    {
        await TryUpdateState(MonitorData.Empty);
    }

    private async Task<bool> RunRefresh()
    {
        try
        {
            // Without summary access the state is set to disabled and the API is not called.
            if (!_featureAccessStatus.IsSummaryAvailable)
            {
                var data = new MonitorData(EffectiveIsEnabled: false);
                return await TryUpdateState(data);
            }

            var summary = await _apiAdapter.FetchSubscriptionSummary();

            // A failed fetch keeps the previous enabled flag and summary and only marks
            // FetchStatus as Failed. A transient error therefore does not turn monitoring off.
            var candidate = summary switch
            {
                not null => new MonitorData(EffectiveIsEnabled(summary), summary)
                    { FetchStatus = FetchStatus.Success },
                _ => CurrentData with { FetchStatus = FetchStatus.Failed }
            };

            return await TryUpdateState(candidate);
        }
        finally
        {
            // Clearing the task in finally lets the next TryRefreshState start a new run, even if
            // this one threw.
            lock (_refreshGate)
            {
                _inFlightRefresh = null;
            }
        }
    }

    private bool EffectiveIsEnabled(MonitorSummary? newSummary)
    {
        if (!_featureAccessStatus.IsFeatureAvailable)
        {
            return false;
        }

        var summary = newSummary ?? MonitorSummary.Empty;

        return summary.IsDarkWebMonitoringOn(_featureAccessStatus.IsProEnabledForUser)
            || summary.IsBankAccountMonitoringOn();
    }

    private async Task<bool> TryUpdateState(MonitorData candidate)
    {
        MonitorData oldData;

        using (await _asyncLock.LockAsync(CancellationToken.None))
        {
            oldData = CurrentData;
            // Record equality: an identical candidate returns false and publishes nothing.
            if (oldData == candidate)
            {
                return false;
            }

            CurrentData = candidate;
        }

        // Events are published after the lock is released, so handlers that read CurrentData see
        // the new value.
        await PublishEvents(oldData, candidate);

        return true;
    }

    private async Task PublishEvents(MonitorData oldData, MonitorData newData)
    {
        await _eventFacade.PublishAsync(new MonitorDataUpdated(newData));

        if (oldData.EffectiveIsEnabled != newData.EffectiveIsEnabled)
        {
            await _eventFacade.PublishAsync(new NotificationCenterResubscribed());
        }
    }
}
