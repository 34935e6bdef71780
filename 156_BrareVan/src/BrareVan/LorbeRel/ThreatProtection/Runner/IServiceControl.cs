/*
 * Declares the service-controller operations the runner uses. Status reads and timed waits return
 * null on failure, and start or stop return the caught exception or null. ServiceActionResult
 * names the outcome of a combined request-and-wait.
 */
using System;
using System.ServiceProcess;
using ServiceController = global::ServiceControl.IServiceController;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.Runner;

public interface IServiceControl
{
    ServiceControllerStatus? TryGetStatus(ServiceController sc);
    Task<ServiceControllerStatus?> WaitFor(ServiceController sc, ServiceControllerStatus nextState, TimeSpan timeToWait);
    Exception? TryStart(ServiceController sc);
    Exception? TryStop(ServiceController sc);
}

internal enum ServiceActionResult
{
    InvocationError,
    WaitTimeout,
    Success,
}
