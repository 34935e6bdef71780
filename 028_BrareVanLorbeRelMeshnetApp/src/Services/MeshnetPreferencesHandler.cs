/*
 * Keeps Meshnet's state in line with login, service health and Meshnet availability. Every trigger
 * ends in SynchronizeState: a 5-minute periodic task started after startup, service status
 * changes, user changes and SENS reconnect events. When the stop is not forced, SynchronizeState
 * first asks for the current Meshnet state to be fetched and announced. It then always publishes
 * file-sharing availability and calls the state controller's Synchronize with the force-stop flag.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.Contracts;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.Resiliency;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;

namespace BrareVan.LorbeRel.Meshnet.App.Services;

internal sealed class MeshnetPreferencesHandler : IAfterStartup, IMeshnetPreferencesHandler,
    IEventHandler<MeshnetSensReconnectEvent>
{
    private static readonly TimeSpan _taskInterval = TimeSpan.FromMinutes(5);

    private readonly ILogger<MeshnetPreferencesHandler> _logger;
    private readonly IMeshnetStateController _meshnetStateController;
    private readonly IMeshnetAvailabilityChecker _availabilityChecker;
    private readonly IPeriodicTask _periodicTask;
    private readonly IEventFacade _eventFacade;
    private readonly ICurrentUser _currentUser;
    private readonly IServiceHealthChecker _serviceHealthChecker;

    public MeshnetPreferencesHandler(
        IMeshnetStateController meshnetStateController,
        IPeriodicTaskFactory periodicTaskFactory,
        IMeshnetAvailabilityChecker availabilityChecker,
        IEventFacade eventFacade,
        ILogger<MeshnetPreferencesHandler> logger,
        IServiceHealthChecker serviceHealthChecker,
        ICurrentUser currentUser)
    {
        _logger = logger;
        _meshnetStateController = meshnetStateController;
        _availabilityChecker = availabilityChecker;
        _periodicTask = periodicTaskFactory.Create(_taskInterval);
        _eventFacade = eventFacade;
        _currentUser = currentUser;
        _serviceHealthChecker = serviceHealthChecker;
    }

    public Task OnAfterStartup()
    {
        _periodicTask.Start(async _ =>
        {
            // Synchronization is forced to stop when the service isn't ready or no user is logged
            // in. Because || short-circuits, the availability check runs only when neither holds.
            // Example: service ready and user logged in, but Meshnet unavailable, gives
            // SynchronizeState(true).
            bool forceIsNotAvailable = !_serviceHealthChecker.IsServiceReady || !_currentUser.IsLoggedIn();
            await SynchronizeState(forceIsNotAvailable || !await _availabilityChecker.IsAvailable());
        }, false);
        return Task.CompletedTask;
    }

    public async Task OnServiceStatusChanged(ServiceStatusChangedArguments e, CancellationToken cancellationToken)
    {
        // Uninstalling is the only status that skips synchronization entirely, so no events are
        // published and the controller is not called.
        if (e.Status == ServiceStatus.Uninstalling)
        {
            _logger.LogInformation(
                "Service status changed to {Status} - skipping Meshnet synchronization",
                e.Status);
            return;
        }

        _logger.LogInformation(
            "Service status changed to {Status} - triggering Meshnet synchronization",
            e.Status);

        // Every status other than Started or Uninstalling forces a stop.
        if (e.Status != ServiceStatus.Started)
        {
            await SynchronizeState(true);
            return;
        }

        // On Started with no logged-in user, or with Meshnet unavailable, nothing is synchronized.
        // This differs from OnUserChanged, which forces a stop in that case.
        bool isAvailable = _currentUser.IsLoggedIn() && await _availabilityChecker.IsAvailable();

        if (isAvailable)
        {
            await SynchronizeState(false);
        }
    }

    public async Task OnUserChanged(User user, bool isServiceReady, CancellationToken token)
    {
        _logger.LogInformation("Meshnet OnUser changed. UserLoggedIn: {IsLoggedIn}, ServiceReady: {IsServiceReady}",
            user.IsLoggedIn(), isServiceReady);
        // Availability is checked only for a logged-in user. A forced stop runs whatever the
        // service readiness is. A normal sync runs only when the service is ready, so a logged-in
        // user with Meshnet available and the service not ready gets no sync at all.
        bool forceStop = !user.IsLoggedIn() || !await _availabilityChecker.IsAvailable();

        if (forceStop)
        {
            await SynchronizeState(true);
        }
        else if (isServiceReady)
        {
            await SynchronizeState();
        }
    }

    public async Task Handle(MeshnetSensReconnectEvent notification, CancellationToken ct)
    {
        _logger.LogInformation("Meshnet SENS reconnect event handling");

        // State is synchronized before the multi-user popup check runs.
        await SynchronizeState();
        await _meshnetStateController.ShowMultiWindowsUsersPopUpIfNeeded();
    }

    private async Task SynchronizeState(bool forceStop = false)
    {
        if (!forceStop)
        {
            // The state fetch and announcement is published only when the stop is not forced.
            // File-sharing availability and the controller call below happen in both cases.
            await _eventFacade.Publish(new GetAndNotifyMeshnetStateEvent());
        }

        _logger.LogInformation("Meshnet synchronize executing. ForceStop: {ForceStop}", forceStop);

        await _eventFacade.Publish(new FileSharingEnabledChanged(_availabilityChecker.IsFileSharingAvailable()));
        await _meshnetStateController.Synchronize(forceStop);
    }
}
