using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Models.UiStates;

namespace BrareVan.LorbeRel.Vpn.Services;

/// <summary>
/// Pause: disconnects for the given time, then connects again with the parameters of the paused
/// connection. Aborting a pause cancels the timer and leaves the VPN disconnected.
/// </summary>
internal class VpnConnectionPauseService(
    IVpnConnectionController controller,
    IVpnConnectionStateService stateService,
    IEventFacade eventFacade,
    ILogger<VpnConnectionPauseService> logger) : IVpnConnectionPauseService
{
    private CancellationTokenSource? _pause;
    private UiConnectParameters? _pausedConnection;

    public bool Snoozing { get; private set; }

    public async Task Pause(TimeSpan duration)
    {
        _pause?.Cancel();
        var pause = _pause = new CancellationTokenSource();
        _pausedConnection = stateService.ConnectionParameters?.Clone() as UiConnectParameters;
        Snoozing = true;
        await controller.Disconnect(new() { Origin = DisconnectOrigin.DisconnectPause }).ConfigureAwait(false);
        await eventFacade.Publish(new SnoozeStateChanged(snoozed: true, retry: false, duration: duration)).ConfigureAwait(false);
        _ = Task.Delay(duration, pause.Token).ContinueWith(t =>
        {
            if (!t.IsCanceled)
            {
                Resume();
            }
        }, TaskScheduler.Default);
    }

    public void Resume()
    {
        if (!Snoozing)
        {
            return;
        }

        Snoozing = false;
        _pause?.Cancel();
        eventFacade.PublishAndForget(new SnoozeStateChanged(snoozed: false, retry: false));
        if (_pausedConnection is { } parameters)
        {
            parameters.FromPause = true;
            controller.Connect(parameters).ContinueWith(t => logger.LogError(t.Exception, "Resuming the paused connection failed"),
                TaskContinuationOptions.OnlyOnFaulted);
        }
    }

    public async Task AbortPause()
    {
        if (!Snoozing)
        {
            return;
        }

        Snoozing = false;
        _pause?.Cancel();
        _pausedConnection = null;
        await eventFacade.Publish(new SnoozeStateChanged(snoozed: false, retry: false, isAborted: true)).ConfigureAwait(false);
    }
}
