using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Startup.Executors;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace LorbeRel.Service;

/// <summary>
/// Provides a mechanism that executes steps in reverse order in an attempt to cleanly shutdown the service.
/// </summary>
/// <param name="handlers">A collection of steps to expose for execution.</param>
/// <param name="stepThreadExecutor">The thread execution helper.</param>
/// <param name="logger">The logger.</param>
public class ServiceShutdownExecutor(
    IEnumerable<IBeforeShutdown> handlers,
    IStepThreadExecutor stepThreadExecutor,
    ILogger<ServiceShutdownExecutor> logger) : StepExecutor<IBeforeShutdown>(handlers, stepThreadExecutor, logger)
{
    private readonly ILogger<ServiceShutdownExecutor> _logger = logger;

    /// <inheritdoc/>
    protected override async Task ExecuteStep(IBeforeShutdown step, CancellationToken token)
    {
        var stepName = step.GetType().Name;

        Trace.ServiceTrace.Log.ShutdownStepStart(stepName);
        try
        {
            _logger.LogInformation("Step '{StepName}' start", stepName);
            // Each step gets the same token, so a cancelled token ends this step but lets the base
            // executor still move on to the later ones.
            await step.OnBeforeShutdown(token).ConfigureAwait(false);
            _logger.LogInformation("Step '{StepName}' stop", stepName);
        }
        catch (OperationCanceledException)
        {
            // Cancellation is logged as a timeout and swallowed, so one slow step cannot abort the
            // rest of the shutdown.
            Trace.ServiceTrace.Log.ShutdownStepTimeout(stepName);
            _logger.LogWarning("Step '{StepName}' timed out", stepName);
        }
        catch (Exception ex)
        {
            // Other failures are also swallowed after reporting, and the wrapper keeps the step
            // name while reporting the inner stack trace.
            Trace.ServiceTrace.Log.ShutdownStepError(stepName, ex.Message);
            _logger.LogErrorReport(new ServiceShutdownException($"Shutdown failed in '{stepName}'", ex), "Error shutting down the service");
        }
        finally
        {
            // The stop event is traced on every path, so each start always pairs with a stop.
            Trace.ServiceTrace.Log.ShutdownStepStop(stepName);
        }
    }
}
