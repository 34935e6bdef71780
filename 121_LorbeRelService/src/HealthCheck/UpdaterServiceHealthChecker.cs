/*
 * Watches the updater Windows service after application startup, running once an hour. Each run
 * reinstalls the service if it is missing, reads its status, records it and tries to start it when
 * stopped. The periodic task is created in the constructor but only started in OnAfterStartup. A
 * missing service is announced through the event facade before the install. Start failures are
 * logged and swallowed so later runs can retry.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Models.Updates;
using LorbeRel.Service.Updater;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Service.HealthCheck
{
    public class UpdaterServiceHealthChecker : IAfterStartup
    {
        /// <summary>
        /// The service name that each run checks, installs and starts.
        /// </summary>
        private const string UpdaterServiceName = "PelmeVikService";

        private readonly ILogger _log;

        private readonly IEventFacade _eventFacade;

        private readonly IPeriodicTask _periodicTask;

        private readonly IServiceInformationProvider _serviceInformationProvider;

        /// <summary>
        /// Starts as Unknown and is replaced by each status read.
        /// </summary>
        private ServiceStatus _lastServiceStatus;

        private readonly IServiceInstaller _serviceInstaller;

        private readonly IUpdaterServiceInstaller _updaterServiceInstaller;

        public UpdaterServiceHealthChecker(IServiceInformationProvider serviceInformationProvider, IEventFacade eventFacade,
            IPeriodicTaskFactory periodicTaskFactory, IServiceInstaller serviceInstaller,
            IUpdaterServiceInstaller updaterServiceInstaller, ILogger<UpdaterServiceHealthChecker> logger)
        {
            _lastServiceStatus = ServiceStatus.Unknown;
            _eventFacade = eventFacade;
            _serviceInformationProvider = serviceInformationProvider;
            _periodicTask = periodicTaskFactory.Create(TimeSpan.FromMinutes(60));
            _serviceInstaller = serviceInstaller;
            _updaterServiceInstaller = updaterServiceInstaller;
            _log = logger;
        }

        private bool IsUpdaterServiceInstalled() => _serviceInformationProvider.IsServiceInstalled(UpdaterServiceName);

        private ServiceStatus GetUpdaterServiceStatus() => _serviceInformationProvider.GetServiceStatus(UpdaterServiceName);

        private async Task CheckServiceStatus(CancellationToken ct)
        {
            if (!IsUpdaterServiceInstalled())
            {
                // Subscribers learn that the service was missing before the reinstall is
                // attempted.
                await _eventFacade.PublishAsync(new UpdaterServiceNotInstalled(), ct);
                await _updaterServiceInstaller.Install();
            }

            // Status is read after any install, so a freshly installed service is evaluated and
            // possibly started in the same run.
            var newStatus = GetUpdaterServiceStatus();
            UpdateUpdaterServiceStatus(newStatus);
            StartServiceIfStopped(newStatus);
        }

        private void UpdateUpdaterServiceStatus(ServiceStatus newStatus)
        {
            _log.LogInformation("Updater service state changed to {status}", newStatus);
            _lastServiceStatus = newStatus != _lastServiceStatus ? newStatus : _lastServiceStatus;
        }

        private void StartServiceIfStopped(ServiceStatus status)
        {
            // Installation is checked again rather than assumed from the earlier step. Nothing is
            // started for an absent service.
            if (IsUpdaterServiceInstalled() && status == ServiceStatus.Stopped)
            {
                try
                {
                    _serviceInstaller.StartService(UpdaterServiceName);
                }
                catch (Exception ex)
                {
                    // Logged and swallowed so the exception does not escape CheckServiceStatus;
                    // the next scheduled run tries again.
                    _log.LogError(ex, "Error starting updater service");
                }
            }
        }

        public Task OnAfterStartup()
        {
            // The periodic task starts here, after startup, and not when the object is built.
            _periodicTask.Start(CheckServiceStatus, true);
            return Task.CompletedTask;
        }
    }
}
