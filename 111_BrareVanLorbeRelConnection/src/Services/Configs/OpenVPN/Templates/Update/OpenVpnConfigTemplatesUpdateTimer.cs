/*
 * Refreshes the downloaded templates on a persisted periodic schedule once the service has
 * initialised. The constructor creates a persisted task with a fixed job id, a one-minute check
 * interval and a seven-day update interval. OnAfterInit starts that task with UpdateTemplate as
 * its job. Each run calls Update on each injected template in turn, which downloads the template
 * again, overwrites the saved file and clears the cached copy.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Errors;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;

namespace BrareVan.LorbeRel.Connection.Services.Configs.OpenVPN.Templates.Update
{
    internal class OpenVpnConfigTemplatesUpdateTimer : IAfterInit
    {
        private readonly ILogger _logger;
        private readonly IPeriodicTask _periodicTask;
        /// <summary>
        /// Fixed identifier passed to the persisted periodic task.
        /// </summary>
        private readonly Guid _jobId = Guid.Parse("ED596E70-3EAA-4249-B49A-6026BA04ED77");
        private readonly FileBackedCachedOpenVpnConfigTemplate[] _templates;

        public OpenVpnConfigTemplatesUpdateTimer(
            IPeriodicTaskFactory periodicTaskFactory,
            FileBackedCachedOpenVpnConfigTemplate[] templates,
            ILogger<OpenVpnConfigTemplatesUpdateTimer> logger)
        {
            _logger = logger;
            // Two intervals are passed: one minute for the inner task built by Create, and seven
            // days for the persisted task.
            _periodicTask = periodicTaskFactory.CreatePersistedPeriodicTask(
                _jobId,
                periodicTaskFactory.Create(PersistedTaskTimeCheckInterval()),
                OpenVpnTemplatesUpdateInterval());
            _templates = templates;
        }

        private async Task UpdateTemplate(CancellationToken ct)
        {
            _logger.LogInformation("Updating OpenVPN config templates.");

            // Templates are updated one by one. Cancellation or a LorbeRelCoreException for one
            // template is logged and the loop moves on. Any other exception ends the run.
            foreach (var template in _templates)
            {
                try
                {
                    await template.Update();
                }
                catch (OperationCanceledException ex)
                {
                    _logger.LogWarning(ex, "Failed to update OpenVPN config template.");
                }
                catch (LorbeRelCoreException ex)
                {
                    _logger.LogWarning(ex, "Failed to update OpenVPN config template.");
                }
            }
        }

        private static TimeSpan PersistedTaskTimeCheckInterval() => TimeSpan.FromMinutes(1);

        private static TimeSpan OpenVpnTemplatesUpdateInterval() => TimeSpan.FromDays(7);

        public Task OnAfterInit()
        {
            // Start is called only here, so no scheduled update can run before OnAfterInit.
            _periodicTask.Start(UpdateTemplate, true);
            return Task.CompletedTask;
        }
    }
}
