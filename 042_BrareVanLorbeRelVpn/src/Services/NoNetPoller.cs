/*
 * Waits until the machine has internet access again, then reports it. StartPollingUntilConnected
 * returns at once if already online, publishing the connected state. Otherwise it starts a
 * periodic check. A NetworkChanged event triggers an extra check, but only while that periodic
 * task is running. Once a check sees internet, EndScan publishes NoNetStateChanged(true), fires
 * AutoConnectSuspendedStateChanged(false) without awaiting it, and stops the periodic task.
 */
using BrareVan.LorbeRel.Common.Extensions;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using System;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Network.Contracts.CurrentNetwork;
using BrareVan.Communication.InProcess;
using System.Threading.Tasks;
using LorbeRel.Core.Messages.AutoConnect;
using System.Threading;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Vpn.Services;

public class NoNetPoller : INoNetPoller
{
    /// <summary>
    /// Poll period: one connectivity check every 20 seconds while no network is available.
    /// </summary>
    private static readonly TimeSpan _scanInterval = TimeSpan.FromSeconds(20);
    private readonly ICurrentNetwork _currentNetwork;
    private readonly IEventFacade _eventFacade;
    private readonly IPeriodicTask _scanTask;

    public NoNetPoller(
        ICurrentNetwork currentNetwork,
        IEventFacade eventFacade,
        IPeriodicTaskFactory periodicTaskFactory)
    {
        _currentNetwork = currentNetwork;
        _eventFacade = eventFacade;
        _scanTask = periodicTaskFactory.Create(_scanInterval);
        // Subscribed once per instance; the handler itself only acts while a scan is running.
        _currentNetwork.NetworkChanged += OnNetworkChanged;
    }

    public async Task StartPollingUntilConnected()
    {
        // Already online: publish the same events EndScan would send, and never start the periodic
        // task.
        if (await _currentNetwork.IsConnectedToInternet())
        {
            await _eventFacade.PublishAsync(new NoNetStateChanged(isConnectedToNetwork: true));
            _eventFacade.PublishAsync(new AutoConnectSuspendedStateChanged(false)).SafeIgnore();
            return;
        }

        _scanTask.Start(CheckNetworkState);
    }

    private void OnNetworkChanged(object? sender, NetworkChangedEventArgs e)
    {
        // Outside a scan, network changes are ignored. During a scan, a change is checked right
        // away instead of waiting up to 20 seconds. The check is not awaited.
        if (_scanTask.IsRunning)
        {
            CheckNetworkState().SafeIgnore();
        }
    }

    /// <summary>
    /// The cancellation token is accepted but not read. An offline result simply returns and leaves
    /// the periodic task running.
    /// </summary>
    private async Task CheckNetworkState(CancellationToken ct = default)
    {
        var isConnected = await _currentNetwork.IsConnectedToInternet();
        if (isConnected.Equals(false))
        {
            return;
        }

        // No polling needed anymore
        await EndScan();
    }

    private async Task EndScan()
    {
        await _eventFacade.PublishAsync(new NoNetStateChanged(isConnectedToNetwork: true));
        _eventFacade.PublishAsync(new AutoConnectSuspendedStateChanged(false)).SafeIgnore();
        _scanTask.Stop();
    }
}
