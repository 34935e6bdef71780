/*
 * Brings a Windows service to a running state when needed and returns a task that completes when
 * its process exits. It first checks the name against installed services, then handles the status
 * on a thread-pool thread. A pending start or stop is waited out for up to 20 seconds, a stopped
 * service is started, and a running one is followed through its process. The name is kept in a
 * field that each call overwrites and that the hook step reads.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.DiagnosticsTool.Logic.Dumps;

public class ServiceStarter
{
    private string? _serviceName;
    private readonly ILogger<ServiceStarter> _logger;

    public ServiceStarter(ILogger<ServiceStarter> logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// The task completes when the service process exits or cannot be found after a start. A
    /// service that is already running, or whose start is pending, is hooked without being started.
    /// </summary>
    public Task StartAndWaitUntilExitAsync(string serviceName)
    {
        var tcs = new TaskCompletionSource<object>();
        _serviceName = serviceName;

        // A missing service faults the task, which ServiceDumpStrategy turns into a cancelled exit
        // task.
        if (!ServiceController.GetServices()
                .Any(s =>
                {
                    return s.ServiceName.Equals(_serviceName, StringComparison.OrdinalIgnoreCase);
                }))
        {
            _logger.LogWarning("Service {serviceName} was not found", serviceName);
            tcs.TrySetException(new InvalidOperationException("Service " + _serviceName + " was not found"));
            return tcs.Task;
        }

        // The status checks and waits block, so they run off the caller's thread and the task is
        // returned at once.
        Task.Run(() =>
        {
            using var sc = new ServiceController(_serviceName);
            if (sc.Status == ServiceControllerStatus.StartPending)
            {
                _logger.LogInformation("Service start is pending");
                try
                {
                    sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(20));
                }
                catch (Exception ex) when (IsTimeout(ex))
                {
                    tcs.TrySetException(ex);
                    return;
                }
            }

            // Reached both for a service that was already running and for one whose pending start
            // has finished.
            if (sc.Status == ServiceControllerStatus.Running)
            {
                _logger.LogInformation("Service is running");
                TryHookToServiceProcessExitOrSetResult(tcs);
                return;
            }

            if (sc.Status == ServiceControllerStatus.StopPending)
            {
                _logger.LogInformation("Service is stopped");
                try
                {
                    sc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(20));
                }
                catch (Exception ex) when (IsTimeout(ex))
                {
                    tcs.TrySetResult(ex);
                    return;
                }

                TryStart(sc, tcs);
                return;
            }

            if (sc.Status == ServiceControllerStatus.Stopped)
            {
                TryStart(sc, tcs);
            }
        });
        return tcs.Task;
    }

    private void TryStart(ServiceController serviceController, TaskCompletionSource<object> taskCompletionSource)
    {
        _logger.LogInformation("Starting service");
        try
        {
            serviceController.Start();
        }
        catch (Exception)
        {
            // A failed start still tries to follow the process, so a service that is already
            // running by then is tracked.
            TryHookToServiceProcessExitOrSetResult(taskCompletionSource);
            return;
        }

        TryHookToServiceProcessExitOrSetResult(taskCompletionSource);
    }

    private void TryHookToServiceProcessExitOrSetResult(TaskCompletionSource<object> taskCompletionSource)
    {
        // Process names have no extension and are matched by the service name. With several
        // matches the first is followed, and with none the task completes at once.
        var process = Process.GetProcessesByName(_serviceName!).FirstOrDefault();
        if (process == null)
        {
            taskCompletionSource.TrySetResult(null!);
            return;
        }

        process.EnableRaisingEvents = true;
        process.Exited += (s, e) =>
        {
            taskCompletionSource.TrySetResult(null!);
        };
    }

    private static bool IsTimeout(Exception ex)
    {
        // Matches both the general TimeoutException and the System.ServiceProcess one.
        return ex is System.TimeoutException || ex is System.ServiceProcess.TimeoutException;
    }
}
