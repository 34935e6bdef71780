/*
 * Keeps the current user's dedicated IP data in step with the server. A claim-purchase deep link
 * triggers one immediate sync, while the buy and select-location buttons start or reset a periodic
 * task that keeps syncing until the data changes. Each sync fetches data through the retriever and
 * hands it to the data manager. When the manager reports a change, the periodic task stops and
 * server-list and UI update events are published.
 */
#nullable enable
using Microsoft.Extensions.Logging;
using MediatR;
using LorbeRel.Core.Messages.DeepLink;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using BrareVan.LorbeRel.PeriodicTasks.Models;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.DedicatedIp;

#nullable enable

public class UserDedicatedIPDataSyncronizer :
    IUserDedicatedIPDataSyncronizer,
    IEventHandler<ClaimOnlinePurchaseDeepLinkCalled>,
    IEventHandler<DedicatedIpSelectLocationButtonClicked>,
    IEventHandler<DedicatedIpBuyButtonClicked>
{
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<UserDedicatedIPDataSyncronizer> _logger;
    private readonly IUserDedicatedIPDataRetriever _userDedicatedIPDataRetriever;
    private readonly IUserDedicatedIpDataManager _userDedicatedIpDataManager;
    private readonly IPeriodicTask _periodicDedicatedIpUpdateTask;

    public UserDedicatedIPDataSyncronizer(IPeriodicTaskFactory periodicTaskFactory,
        IEventFacade eventFacade,
        ILogger<UserDedicatedIPDataSyncronizer> logger,
        IUserDedicatedIPDataRetriever userDedicatedIPDataRetriever,
        IUserDedicatedIpDataManager userDedicatedIpDataManager)
    {
        _eventFacade = eventFacade;
        _logger = logger;
        _userDedicatedIPDataRetriever = userDedicatedIPDataRetriever;
        _userDedicatedIpDataManager = userDedicatedIpDataManager;
        _periodicDedicatedIpUpdateTask = periodicTaskFactory.Create(
            new PeriodicTaskPolicy(3, DedicatedIpSynchronizationPeriodProvider));
    }

    public Task Handle(DedicatedIpBuyButtonClicked notification, CancellationToken ct) => StartSyncronizationPeriodicTask();

    public Task Handle(DedicatedIpSelectLocationButtonClicked notification, CancellationToken ct) => StartSyncronizationPeriodicTask();

    /// <summary>
    /// Runs the sync directly, outside the periodic task.
    /// </summary>
    public Task Handle(ClaimOnlinePurchaseDeepLinkCalled notification, CancellationToken ct) => SyncronizeDedicatedIPData(ct);
    public async Task SyncronizeDedicatedIPData(CancellationToken ct)
    {
        var dedicatedIPUpdateData = await _userDedicatedIPDataRetriever.GetCurrentUserDedicatedIPUpdateData();

        // A failed fetch returns without stopping the periodic task, so the next scheduled run
        // tries again.
        if (!dedicatedIPUpdateData.Success)
        {
            _logger.LogInformation($"Attempt to update Dedicated IP user's data failed. ");
            return;
        }

        // True only when the merged user differs from the stored one; unchanged data leaves the
        // periodic task running.
        if (_userDedicatedIpDataManager.UpdateDedicatedIPData(dedicatedIPUpdateData))
        {
            _periodicDedicatedIpUpdateTask.Stop();
            _logger.LogInformation($"Attempt to update Dedicated IP user's data succeeded. ");

            // The server list request is awaited before the UI request is published without
            // awaiting.
            await _eventFacade.PublishAsync(new DedicatedIpServerListUpdateRequested(), ct);

            _eventFacade.PublishAndForget<DedicatedIpUiUpdateRequested>(new DedicatedIpUiUpdateRequested(), ct);
        }
        else
        {
            _logger.LogInformation($"Attempt to update Dedicated IP user's data. Data did not change. ");
        }
    }

    /// <summary>
    /// Grows linearly with the count: 1 gives 5 minutes, 2 gives 10, 3 gives 15.
    /// </summary>
    private static TimeSpan DedicatedIpSynchronizationPeriodProvider(int nextPeriodCount)
    {
        return TimeSpan.FromMinutes(5 * nextPeriodCount);
    }

    private Task StartSyncronizationPeriodicTask()
    {
        _logger.LogInformation($"Starting Dedicated IP user's data periodic task. ");
        // Reset runs in both branches; a new click while the task runs goes through Reset only,
        // without a second Start.
        if (_periodicDedicatedIpUpdateTask.IsRunning)
        {
            _periodicDedicatedIpUpdateTask.Reset();
        }
        else
        {
            _periodicDedicatedIpUpdateTask.Start(SyncronizeDedicatedIPData);
            _periodicDedicatedIpUpdateTask.Reset();
        }
        return Task.CompletedTask;
    }
}
