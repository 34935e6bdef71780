/*
 * Wraps a service name and opens a controller on each call, either to read the status once or to
 * poll until the service reaches a wanted state.
 */
using System;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

public record struct ServiceName(string Name)
{
    public static ServiceName FromString(string name)
        => new(name);

    public readonly ServiceControllerStatus? TryGetStatus()
    {
        using var sc = global::ServiceControl.ServiceControllers.Open(Name);
        return sc.TryGetStatus();
    }

    public readonly async Task<ServiceControllerStatus?> WaitFor(
        ServiceControllerStatus nextState,
        TimeSpan timeToWait,
        CancellationToken ct)
    {
        using var sc = global::ServiceControl.ServiceControllers.Open(Name);

        using var cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
        cts.CancelAfter(timeToWait);

        // Polls every 250 ms and returns null once the caller's token or the timeout fires; a 5 s
        // wait gives about 20 polls. A null status never equals nextState, so an unreadable
        // service keeps being polled.
        while (sc.TryGetStatus() != nextState)
        {
            if (cts.IsCancellationRequested)
            {
                return null;
            }
            await Task.Delay(250).ConfigureAwait(false);
        }

        return nextState;
    }
}
