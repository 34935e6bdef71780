/*
 * Runs every registered startup action in two phases. Actions with a positive Weight run one after
 * another in ascending weight order, and then all actions with a zero or negative weight start
 * together and are awaited as a group. With the current registrations that is arguments (1),
 * feature config (2) and analytics (3), followed by theme, localization and wizard concurrently.
 */
using Microsoft.Extensions.Logging;
using BrareVan.TelriRen.Execution.Startup.Actions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BrareVan.TelriRen.Execution.Startup;

public class StartupActionExecutor
{
    private readonly IEnumerable<IStartupAction> _startupActions;
    private readonly ILogger<StartupActionExecutor> _logger;

    public StartupActionExecutor(IEnumerable<IStartupAction> startupActions, ILogger<StartupActionExecutor> logger)
    {
        _startupActions = startupActions;
        _logger = logger;
    }

    public async Task ExecuteStartupActions()
    {
        var sequentialActions = new SortedList<int, IStartupAction>();
        var asyncActions = new List<IStartupAction>();

        foreach (var action in _startupActions)
        {
            if (action.Weight > 0)
            {
                // SortedList.Add throws ArgumentException on a repeated key, so positive weights
                // must be unique across actions.
                sequentialActions.Add(action.Weight, action);
            }
            else
            {
                asyncActions.Add(action);
            }
        }

        await TryExecuteSequentially(sequentialActions);
        await Task.WhenAll(asyncActions.Select(action => action.Execute()).ToList());
    }

    private async Task TryExecuteSequentially(SortedList<int, IStartupAction> sequentialActions)
    {
        try
        {
            foreach (var startupAction in sequentialActions)
            {
                await startupAction.Value.Execute();
                _logger.LogDebug("Executing sequentially action {StartupAction}", startupAction.Value.ToString());
            }
        }
        catch (Exception exception)
        {
            // A failure stops the remaining sequential actions but is only logged, so the
            // concurrent phase still runs.
            _logger.LogError(exception, "Failed when executing sequential startup action");
        }
    }
}
