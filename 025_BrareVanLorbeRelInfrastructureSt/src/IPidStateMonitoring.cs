using BrareVan.LorbeRel.Infrastructure.States.Extensions;
using BrareVan.LorbeRel.Infrastructure.States.Processes.Interfaces;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Infrastructure.States.Processes;

/// <summary>
/// Publishes this process's PID in the state registry under "&lt;short name&gt;.pid" and watches the
/// PIDs the other apps publish; when one of them stops, its states are cleared.
/// </summary>
public interface IPidStateMonitoring
{
    void SetAppShortName(string appShortName, params string[] monitoredAppShortNames);
}

internal sealed class PidStateMonitoring(IStateRegistry stateRegistry, IProcessMonitor processMonitor, ILogger<PidStateMonitoring> logger)
    : IPidStateMonitoring, IProcessAwaiterNotifier
{
    public void SetAppShortName(string appShortName, params string[] monitoredAppShortNames)
    {
        processMonitor.RegisterNotifier(this);
        processMonitor.RegisterSelf();
        var registry = (IStateRegistryInternal)stateRegistry;
        stateRegistry.Set(PidKey(appShortName), registry.OwnerPid.ToString(), true);

        foreach (var name in monitoredAppShortNames)
        {
            stateRegistry.Subscribe(PidKey(name), _ => Watch(name));
            Watch(name);
        }
    }

    public void ProcessIsStopped(int pid, string shortAppName)
    {
        logger.LogInformation("'{ShortAppName}' (PID: {Pid}) stopped; clearing its states.", shortAppName, pid);
        ((IStateRegistryInternal)stateRegistry).ClearStatesByPid(pid);
    }

    private Task Watch(string shortAppName)
    {
        if (int.TryParse(stateRegistry.Get(PidKey(shortAppName)), out var pid) && pid.IsValidPid()
            && !processMonitor.IsProcessRunning(pid, shortAppName))
        {
            ProcessIsStopped(pid, shortAppName);
        }

        return Task.CompletedTask;
    }

    private static string PidKey(string shortAppName) => shortAppName + ".pid";
}
