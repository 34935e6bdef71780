/*
 * Wraps service-controller calls so callers get nullable statuses and returned exceptions instead
 * of thrown ones. ServiceControl forwards each IServiceControl member to the extension methods
 * below, passing its logger where a status is read. TryStartAndWait and TryStopAndWait combine
 * TryStart or TryStop with WaitFor into one call. That call reports failures through a callback
 * and returns a ServiceActionResult.
 */
using System;
using System.ServiceProcess;
using ServiceController = global::ServiceControl.IServiceController;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.ThreatProtection.Runner;

public sealed class ServiceControl : IServiceControl
{
    private readonly ILogger<ServiceControl> _logger;

    public ServiceControl(ILogger<ServiceControl> logger)
    {
        _logger = logger;
    }

    public ServiceControllerStatus? TryGetStatus(ServiceController sc) => sc.TryGetStatus(_logger);

    public async Task<ServiceControllerStatus?> WaitFor(ServiceController sc, ServiceControllerStatus nextState, TimeSpan timeToWait) =>
        await sc.WaitFor(nextState, timeToWait, _logger);

    public Exception? TryStart(ServiceController sc) => sc.TryStart();

    public Exception? TryStop(ServiceController sc) => sc.TryStop();
}

internal static class ServiceControlExtensions
{
    /// <summary>
    /// Polls every 250 ms until the status equals nextState. The token only marks the deadline and
    /// is not passed to Task.Delay, so the last sleep can overrun it by up to 250 ms. Status is
    /// checked before the deadline, so a state reached on the final poll still counts. A null
    /// status never matches and just keeps polling. With 30 s this is about 120 polls before null.
    /// </summary>
    internal static async Task<ServiceControllerStatus?> WaitFor(this ServiceController service, ServiceControllerStatus nextState, TimeSpan timeToWait, ILogger logger)
    {
        using var cts = new CancellationTokenSource(timeToWait);
        while (service.TryGetStatus(logger) != nextState)
        {
            if (cts.IsCancellationRequested)
            {
                return null;
            }

            await Task.Delay(TimeSpan.FromMilliseconds(250)).ConfigureAwait(false);
        }

        return nextState;
    }

    /// <summary>
    /// Refresh comes first so Status reflects the current state rather than an earlier read. Every
    /// failure is logged and turned into null, which callers in ThreatProtectionWindowsService read
    /// as the service not existing.
    /// </summary>
    internal static ServiceControllerStatus? TryGetStatus(this ServiceController sc, ILogger logger)
    {
        try
        {
            sc.Refresh();
            return sc.Status;
        }
        catch (System.ComponentModel.Win32Exception e)
        {
            // ReSharper disable once LogMessageOfIntercepted
            logger.LogWarning(e, "Unable to 'QueryServiceStatus'");
            return null;
        }
        catch (InvalidOperationException e) when (e.InnerException is System.ComponentModel.Win32Exception)
        {
            // Logged only at debug level, since the message ties this case to the service not
            // being installed.
            logger.LogDebug(e, "Unable to 'OpenService', check if service is installed");
            return null;
        }
        catch (Exception e)
        {
            // ReSharper disable once LogMessageOfIntercepted
            logger.LogWarning(e, "Unable to fetch service status");
            return null;
        }
    }

    /// <summary>
    /// Returns the thrown exception instead of propagating it. Null means only that the start
    /// request went through, not that the service is running.
    /// </summary>
    internal static Exception? TryStart(this ServiceController sc)
    {
        try
        {
            sc.Start();
            return null;
        }
        catch (Exception e)
        {
            return e;
        }
    }

    /// <summary>
    /// Same contract as TryStart: null means the stop request was accepted, not that the service
    /// has stopped.
    /// </summary>
    internal static Exception? TryStop(this ServiceController sc)
    {
        try
        {
            sc.Stop();
            return null;
        }
        catch (Exception e)
        {
            return e;
        }
    }

    /// <summary>
    /// Calls errorHandler exactly once on either failure. For InvocationError it receives the
    /// wrapped start exception. For WaitTimeout it receives a message-only exception. Success
    /// requires the status to be exactly Running within timeToWait.
    /// </summary>
    public static async Task<ServiceActionResult> TryStartAndWait(this IServiceControl control, ServiceController sc, TimeSpan timeToWait, Action<Abstractions.Errors.UnableToStartThreatProtectionException> errorHandler)
    {
        var invokeError = control.TryStart(sc);
        if (invokeError is not null)
        {
            errorHandler(new Abstractions.Errors.UnableToStartThreatProtectionException("Unable to start TP service.", invokeError));
            return ServiceActionResult.InvocationError;
        }
        
        var status = await control.WaitFor(sc, ServiceControllerStatus.Running, timeToWait);
        if (status == ServiceControllerStatus.Running)
        {
            return ServiceActionResult.Success;
        }

        errorHandler(new Abstractions.Errors.UnableToStartThreatProtectionException($"TP service unable to start in {timeToWait}."));
        return ServiceActionResult.WaitTimeout;
    }

    /// <summary>
    /// Mirrors TryStartAndWait, with Stopped as the target status and the stop exception type.
    /// </summary>
    public static async Task<ServiceActionResult> TryStopAndWait(this IServiceControl control, ServiceController sc, TimeSpan timeToWait, Action<Abstractions.Errors.UnableToStopThreatProtectionException> errorHandler)
    {
        var invokeError = control.TryStop(sc);
        if (invokeError is not null)
        {
            errorHandler(new Abstractions.Errors.UnableToStopThreatProtectionException("TP service unable to stop.", invokeError));
            return ServiceActionResult.InvocationError;
        }

        var status = await control.WaitFor(sc, ServiceControllerStatus.Stopped, timeToWait);
        if (status == ServiceControllerStatus.Stopped)
        {
            return ServiceActionResult.Success;
        }

        errorHandler(new Abstractions.Errors.UnableToStopThreatProtectionException($"TP service unable to stop in {timeToWait}."));
        return ServiceActionResult.WaitTimeout;
    }
}
