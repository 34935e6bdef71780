/*
 * Publishes web protection history update events: one as soon as updating starts, then one on each
 * five-second tick when the caller's change check reports changed stats. One periodic task is
 * shared by all calls, so start, stop and dispose all act on that same loop.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using ThreatProtection.Contracts.WebProtection;
using ThreatProtectionService.Core.Interfaces.WebMonitor;

namespace ThreatProtectionService.Domain.Services.WebProtection;

public class WebProtectionHistoryProvider : IWebProtectionHistoryProvider, IDisposable
{
    private readonly IEventSource _eventSource;
    private readonly IPeriodicTask _periodicUpdateHistoryTask;

    public WebProtectionHistoryProvider(IEventSource eventSource, IPeriodicTaskFactory periodicTaskFactory)
    {
        _eventSource = eventSource;
        _periodicUpdateHistoryTask = periodicTaskFactory.Create(TimeSpan.FromSeconds(5));
    }

    public async Task StartUpdateHistory(ManglerCategory[] manglerCategories,
        Func<ManglerCategory[], bool> statsHaveChanged, CancellationToken ct)
    {
        // Publishing comes before the running check, so each call sends one event even when the
        // loop is already active.
        await NotifyWebProtectionHistoryChanged(ct);
        if (_periodicUpdateHistoryTask.IsRunning)
        {
            return;
        }

        // The loop keeps the categories, callback and token from the start that launched it, and
        // later starts' arguments go unused while it runs.
        _periodicUpdateHistoryTask.Start(async _ =>
        {
            await UpdateWebProtectionHistory(manglerCategories, statsHaveChanged, ct);
        }, false);
    }

    public void StopUpdateHistory()
    {
        _periodicUpdateHistoryTask.Stop();
    }

    private async Task NotifyWebProtectionHistoryChanged(CancellationToken ct)
    {
        await _eventSource.Publish(new UpdateWebProtectionHistory(), ct);
    }

    private async Task UpdateWebProtectionHistory(ManglerCategory[] manglerCategories,
        Func<ManglerCategory[], bool> statsHaveChanged, CancellationToken ct)
    {
        // No event is published on a tick where the callback reports no change.
        if (!statsHaveChanged(manglerCategories))
        {
            return;
        }

        await NotifyWebProtectionHistoryChanged(ct);
    }

    public void Dispose()
    {
        _periodicUpdateHistoryTask.Dispose();
    }
}
