/*
 * Keeps threat protection state in step with the user session by driving a state synchronizer from
 * two periodic tasks and several events. The first security context change starts a 60-second
 * features task and a 5-second service task, records whether the user is logged in, and runs an
 * immediate features sync. Every later sync reads that stored login flag. Pause requests suspend
 * both tasks, sync requests and ready-service "tp.lifetime" events trigger extra feature syncs,
 * and Dispose removes the subscriptions made in the constructor.
 */
#nullable enable

using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.Infrastructure.States.Extensions;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.UserSession.Context;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pipes;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

internal class ThreatProtectionResiliency
        : IEventHandler<PauseThreatProtectionSynchronizationRequested>,
          IEventHandler<ThreatProtectionSynchronizationRequested>,
          IDisposable
{
    private readonly IThreatProtectionStateSynchronizer _threatProtectionStateSynchronize;
    private readonly IEventTarget _subscriber;
    private readonly IPeriodicTaskWithPause _periodicTaskToSyncFeatures;
    private readonly IPeriodicTaskWithPause _periodicTaskToSyncService;
    private readonly IEventFacade _eventFacade;
    private readonly ITpReadiness _tpReadiness;
    private readonly IDisposable _statesEventsBag;
    private readonly ILogger<ThreatProtectionResiliency> _logger;
    /// <summary>
    /// Set only by OnSecurityContextChanged, so any sync that runs before the first context change
    /// passes false.
    /// </summary>
    private bool _userLoggedIn = false;
    /// <summary>
    /// Guards the one-time start of both periodic tasks and also gates OnTpServiceStateChanged, so
    /// state events that arrive before the first context change do nothing.
    /// </summary>
    private bool _taskStarted = false;
    /// <summary>
    /// Fallback duration for a pause request whose PauseFor is null.
    /// </summary>
    private readonly TimeSpan _resiliencyPauseTimespan = TimeSpan.FromMinutes(3);

    public ThreatProtectionResiliency(IThreatProtectionStateSynchronizer threatProtectionStateSynchronize,
                                      IPeriodicTaskFactory periodicTaskFactory,
                                      IEventTarget events,
                                      IEventFacade eventFacade,
                                      IStateRegistry stateRegistry,
                                      ITpReadiness tpReadiness,
                                      ILogger<ThreatProtectionResiliency> logger)
    {
        _threatProtectionStateSynchronize = threatProtectionStateSynchronize;

        _subscriber = events;

        // The tasks are created here but not started until the first security context change.
        _periodicTaskToSyncFeatures = periodicTaskFactory.CreateWithPause(TimeSpan.FromSeconds(60));
        _periodicTaskToSyncService = periodicTaskFactory.CreateWithPause(TimeSpan.FromSeconds(5));

        _eventFacade = eventFacade;
        _tpReadiness = tpReadiness;
        _logger = logger;

        _subscriber.Subscribe<SecurityContextChanged>(OnSecurityContextChanged);
        // The returned handle is kept so that Dispose can end this subscription.
        _statesEventsBag = stateRegistry.AutoSubscribe(this);

        _logger.LogInformation("ThreatProtectionResiliency subscribed to SecurityContextChanged");
    }

    private async Task OnSecurityContextChanged(SecurityContextChanged arg, CancellationToken ct)
    {
        var user = arg.SecurityContext.User;

        _logger.LogInformation("OnSecurityContextChanged received. IsLoggedIn={IsLoggedIn}, TaskStarted={TaskStarted}", user.IsLoggedIn, _taskStarted);

        // Emit on every context change.
        _eventFacade.PublishAndForget(new ThreatProtectionAvailabilityChanged());

        // The tasks start on the first context change whether or not the user is logged in, and
        // later changes skip this block.
        if (!_taskStarted)
        {
            _taskStarted = true;
            _periodicTaskToSyncFeatures.Start(_ => SynchronizeFeatures(periodicCall: true), false);
            _periodicTaskToSyncService.Start(_ => SynchronizeService(periodicCall: true), false);

            _logger.LogInformation("ThreatProtectionResiliency periodic tasks started");
        }

        // The flag is stored before the immediate sync so that this sync and every later periodic
        // one use the new login state.
        _userLoggedIn = user.IsLoggedIn;
        await SynchronizeFeatures(false);
    }

    [StateEvent("tp.lifetime")]
    internal Task OnTpServiceStateChanged(string key)
    {
        // The event is ignored before the tasks start, or while readiness under the ServiceUp
        // policy is not met.
        if (!_taskStarted || !_tpReadiness.IsReady(ReadinessPolicy.ServiceUp))
        {
            return Task.CompletedTask;
        }

        _logger.LogInformation("TP service is running, synchronizing features");
        return SynchronizeFeatures(periodicCall: true);
    }

    public Task Handle(PauseThreatProtectionSynchronizationRequested message, CancellationToken token)
    {
        _logger.LogInformation("Pausing periodic tasks in resiliency");

        Pause(message.PauseFor);
        return Task.CompletedTask;
    }

    private void Pause(TimeSpan? pauseFor)
    {
        // A null PauseFor falls back to three minutes, so a request of 30 seconds pauses both
        // tasks for 30 seconds, while a null request pauses both for 3 minutes.
        _periodicTaskToSyncService.PauseFor(pauseFor ?? _resiliencyPauseTimespan);
        _periodicTaskToSyncFeatures.PauseFor(pauseFor ?? _resiliencyPauseTimespan);
    }

    public Task Handle(ThreatProtectionSynchronizationRequested message, CancellationToken token)
    {
        // Passes periodicCall as true, unlike the immediate sync after a context change, which
        // passes false.
        return SynchronizeFeatures(true);
    }

    private Task SynchronizeService(bool periodicCall)
    {
        return _threatProtectionStateSynchronize.Synchronize(_userLoggedIn, periodicCall);
    }

    private Task SynchronizeFeatures(bool periodicCall)
    {
        return _threatProtectionStateSynchronize.SynchronizeFeatures(_userLoggedIn, periodicCall);
    }

    public void Dispose()
    {
        // Removes the same handler that the constructor registered, so context changes stop
        // reaching this instance.
        _subscriber.Unsubscribe<SecurityContextChanged>(OnSecurityContextChanged);
        _statesEventsBag.Dispose();
    }
}
