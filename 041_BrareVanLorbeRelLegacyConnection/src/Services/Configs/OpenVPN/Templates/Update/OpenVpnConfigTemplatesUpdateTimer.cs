/*
 * Refreshes the stored OpenVPN templates on a schedule. The constructor builds a persisted
 * periodic task with a one-minute check interval and a seven-day update interval. OnAfterInit
 * starts that task with UpdateTemplate as the callback. Each run calls Update on every injected
 * FileBackedCachedOpenVpnConfigTemplate in turn. Update downloads the template, overwrites its
 * file and then invalidates its cache key.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Errors;
using BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN.Templates;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;

namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN.Templates.Update;

internal class OpenVpnConfigTemplatesUpdateTimer : IAfterInit
{
    /// <summary>
    /// A fixed value, so every start hands the factory the same identifier for the persisted task.
    /// </summary>
    private static readonly Guid _jobId = new("ED596E70-3EAA-4249-B49A-6026BA04ED77");
    private readonly ILogger _logger;
    private readonly FileBackedCachedOpenVpnConfigTemplate[] _templates;
    private readonly IPeriodicTask _periodicTask;

    public OpenVpnConfigTemplatesUpdateTimer(
        IPeriodicTaskFactory periodicTaskFactory,
        FileBackedCachedOpenVpnConfigTemplate[] templates,
        ILogger<OpenVpnConfigTemplatesUpdateTimer> logger)
    {
        _logger = logger;
        _templates = templates;
        _periodicTask = periodicTaskFactory.CreatePersistedPeriodicTask(
            _jobId,
            periodicTaskFactory.Create(PersistedTaskTimeCheckInterval()),
            OpenVpnTemplatesUpdateInterval());
    }

    private async Task UpdateTemplate(CancellationToken ct)
    {
        _logger.LogInformation("Updating OpenVPN config templates");
        foreach (var template in _templates)
        {
            // Failures are caught per template, so one failed update does not stop the others.
            // Exceptions of any other type leave the loop and skip the remaining templates.
            try
            {
                await template.Update();
                _logger.LogInformation("OpenVPN config template updated");
            }
            catch (OperationCanceledException ex)
            {
                // A cancellation is logged as a warning instead of ending the run.
                _logger.LogWarning(ex, "Failed to update OpenVPN config template");
            }
            catch (LorbeRelCoreException ex)
            {
                _logger.LogWarning(ex, "Failed to update OpenVPN config template");
            }
        }
    }

    private static TimeSpan PersistedTaskTimeCheckInterval()
    {
        return TimeSpan.FromMinutes(1);
    }

    private static TimeSpan OpenVpnTemplatesUpdateInterval()
    {
        return TimeSpan.FromDays(7);
    }

    public Task OnAfterInit()
    {
        _periodicTask.Start(UpdateTemplate, true);
        return Task.CompletedTask;
    }
}
