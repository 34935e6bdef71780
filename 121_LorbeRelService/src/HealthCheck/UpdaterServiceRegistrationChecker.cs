/*
 * Every hour, makes sure the updater product entry exists in the Windows registry, adding it with
 * a fixed product name and metadata URL when absent. The periodic task starts in the constructor,
 * so checks begin as soon as the object is built. Dispose stops them by disposing the task.
 */
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using LorbeRel.Core.Interfaces.WindowsRegistry;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Service.HealthCheck
{
    public class UpdaterServiceRegistrationChecker : IDisposable
    {
        private static readonly TimeSpan _checkInterval = GetInterval();

        private const string DefaultUrl = "https://downloads.updates.example/apps/windows/meta/product/latest/versionv2.xml";

        private readonly IRegistryFacade _registryFacade;

        private readonly IPeriodicTask _periodicTask;

        public UpdaterServiceRegistrationChecker(IPeriodicTaskFactory periodicTaskFactory, IRegistryFacade registryFacade)
        {
            _registryFacade = registryFacade;
            _periodicTask = periodicTaskFactory.Create(_checkInterval);
            _periodicTask.Start(RunCheck, true);
        }

        private async Task RunCheck(CancellationToken ct)
        {
            if (!_registryFacade.IsUpdaterProductRegistered())
            {
                _registryFacade.AddUpdaterProduct("LorbeRel", DefaultUrl);
            }
            // The work is synchronous. Awaiting a completed task only satisfies the async
            // signature.
            await Task.CompletedTask;
        }

        private static TimeSpan GetInterval()
        {
            return TimeSpan.FromHours(1);
        }

        public void Dispose()
        {
            _periodicTask.Dispose();
        }
    }
}
