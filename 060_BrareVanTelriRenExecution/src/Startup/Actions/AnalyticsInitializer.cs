/*
 * Startup action that starts the analytics tracker's worker. Weight 3 makes it the last sequential
 * action, after startup arguments (1) and feature config (2).
 */
using BrareVan.TelriRen.Shared.Analytics;
using System.Threading.Tasks;

namespace BrareVan.TelriRen.Execution.Startup.Actions;

public class AnalyticsInitializer : IStartupAction
{
    public int Weight => 3;

    private readonly IMooseTrackerWrapper _mooseTrackerWrapper;

    public AnalyticsInitializer(IMooseTrackerWrapper mooseTrackerWrapper)
    {
        _mooseTrackerWrapper = mooseTrackerWrapper;
    }

    public Task Execute()
    {
        _mooseTrackerWrapper.StartWorker();
        return Task.CompletedTask;
    }
}
