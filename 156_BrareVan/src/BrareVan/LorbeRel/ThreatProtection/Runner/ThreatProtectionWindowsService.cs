/*
 * Installs, re-points, starts and stops one Windows service by name. It answers TpServiceStart and
 * TpServiceStop queries, registered on IQuery in the constructor and unregistered in Dispose. Both
 * public entry points take _asyncLock, and the start path reuses the unlocked private StopService
 * while holding it. Before a start, the service is installed when absent, or stopped and given a
 * new command line that carries the requested version. Results are ServiceState values: Running or
 * Stopped on success, null status on failure, with exceptions inside the work caught and logged.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.ServiceProcess;
using ServiceController = global::ServiceControl.IServiceController;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Errors;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Events;
using LorbeRel.Service.HealthCheck;

namespace BrareVan.LorbeRel.ThreatProtection.Runner;

public sealed class ThreatProtectionWindowsService
    : IThreatProtectionWindowsService, IDisposable
{
    /// <summary>
    /// Each wait is capped at 30 s. A start can wait up to 30 s for a pending stop, then up to 60 s
    /// for Running (start wait plus one extra wait).
    /// </summary>
    private static readonly TimeSpan _startTimeToWait = TimeSpan.FromSeconds(30);
    private static readonly TimeSpan _stopTimeToWait = TimeSpan.FromSeconds(30);
    /// <summary>
    /// Used both to open the controller and as the service name when installing or changing its
    /// command line.
    /// </summary>
    private const string ThreatProtectionServiceName = "dravirel-threatprotection-service";
    /// <summary>
    /// Serialises StartService and the public StopService. The private StopService does not take
    /// it, so the start path can call it while already holding it.
    /// </summary>
    private readonly AsyncLock _asyncLock = new();
    private readonly ILogger _logger;
    private readonly IServiceInstaller _serviceInstaller;
    private readonly IServiceControl _serviceControl;
    private readonly IQuery _query;

    public ThreatProtectionWindowsService(
        IServiceInstaller serviceInstaller,
        IServiceControl serviceControl,
        ILogger<ThreatProtectionWindowsService> logger,
        IQuery query)
    {
        _serviceInstaller = serviceInstaller;
        _serviceControl = serviceControl;
        _logger = logger;
        _query = query;

        // Makes the two public methods answer query requests. Dispose removes both registrations.
        query.TryRegister<TpServiceStart, ServiceState>(StartService);
        query.TryRegister<TpServiceStop, ServiceState>(StopService);
    }

    public async Task<ServiceState> StartService(TpServiceStart query)
    {
        try
        {
            // Held for the whole start, including install, stop and version change.
            using var _ = await _asyncLock.LockAsync(CancellationToken.None).ConfigureAwait(false);
            using var service = global::ServiceControl.ServiceControllers.Open(ThreatProtectionServiceName);
            var status = _serviceControl.TryGetStatus(service);
            // An already running service is returned as-is, so query.Version is not applied in
            // this case.
            if (status == ServiceControllerStatus.Running)
            {
                _logger.LogWarning("TP service already 'Running' when starting");
                return new ServiceState(status);
            }

            // Installs the service, or stops and re-points it, so its command line carries
            // query.Version. False aborts the start with a null status.
            if (!await EnsureServiceWithCorrectVersionExists(service, query.Version, status))
            {
                return new ServiceState(null);
            }

            // Re-read, because installing or stopping may have changed the status captured above.
            status = _serviceControl.TryGetStatus(service);
            // Example: a StopPending service that reaches Stopped within 30 s goes on to start.
            // One that stays pending yields null and fails the check below.
            if (status == ServiceControllerStatus.StopPending)
            {
                _logger.LogWarning(
                    "TP service 'StopPending' when starting, waiting for 'Stopped' before start");
                status = await _serviceControl.WaitFor(service, ServiceControllerStatus.Stopped, _stopTimeToWait);
            }

            // Only a Stopped service is started. A null or any other status aborts here.
            if (status != ServiceControllerStatus.Stopped)
            {
                _logger.LogError("TP service is not stopped, cannot start");
                return new ServiceState(null);
            }

            // The handler logs each failure once inside TryStartAndWait. InvocationError is
            // reported a second time below.
            var result = await _serviceControl.TryStartAndWait(service, _startTimeToWait,
                ex => _logger.LogErrorReport(ex, "Unable to start TP service"));

            if (result == ServiceActionResult.Success)
            {
                _logger.LogInformation("TP service 'Running' after start");
                return new ServiceState(ServiceControllerStatus.Running);
            }

            if (result == ServiceActionResult.InvocationError)
            {
                _logger.LogErrorReport(new UnableToStartThreatProtectionException("TP service start invocation error."),
                    "TP service start invocation error.");

                return new ServiceState(null);
            }

            // A timeout is not final. The start request was accepted, so one more 30 s wait for
            // Running is made.
            if (result == ServiceActionResult.WaitTimeout)
            {
                _logger.LogInformation("TP service is pending after tryStart, try wait more");
                var afterWait = await _serviceControl.WaitFor(service, ServiceControllerStatus.Running, _startTimeToWait);
                if (afterWait == ServiceControllerStatus.Running)
                {
                    _logger.LogInformation("TP service started successfully after extra wait");
                    return new ServiceState(ServiceControllerStatus.Running);
                }
            }

            // Reached when the extra wait also times out.
            return new ServiceState(null);
        }
        catch (Exception e)
        {
            // Any exception, including one from taking the lock or opening the controller, ends as
            // a logged failure with null status.
            _logger.LogErrorReport(new UnableToStartThreatProtectionException("TP service failed to start", e),
                "TP service failed to start");

            return new ServiceState(null);
        }
    }

    /// <summary>
    /// Takes the lock before delegating. The acquisition sits outside any try block, unlike in
    /// StartService.
    /// </summary>
    public async Task<ServiceState> StopService(TpServiceStop query)
    {
        using var _ = await _asyncLock.LockAsync(CancellationToken.None).ConfigureAwait(false);
        return await StopService();
    }

    /// <summary>
    /// Both callers hold _asyncLock. A null status returns at once, as does Stopped. StopPending is
    /// waited on, and if it stays pending a stop is still issued. StartPending must reach Running
    /// first, or the stop is abandoned. Any other status goes straight to the stop request.
    /// </summary>
    private async Task<ServiceState> StopService()
    {
        try
        {
            using var service = global::ServiceControl.ServiceControllers.Open(ThreatProtectionServiceName);
            var status = _serviceControl.TryGetStatus(service);
            // Null comes from a failed status read, taken here as the service not existing.
            if (status is null)
            {
                _logger.LogWarning("TP service does not exist - nothing to stop");
                return new ServiceState(null);
            }
            
            if (status == ServiceControllerStatus.Stopped)
            {
                _logger.LogWarning("TP service already 'Stopped' when stopping");
                return new ServiceState(status);
            }

            if (status == ServiceControllerStatus.StopPending)
            {
                _logger.LogWarning("TP service 'StopPending' when stopping, will wait for 'Stopped'");
                status = await _serviceControl.WaitFor(service, ServiceControllerStatus.Stopped, _stopTimeToWait);
                if (status == ServiceControllerStatus.Stopped)
                {
                    _logger.LogInformation("TP service 'Stopped'");
                    return new ServiceState(status);
                }

                var reason =
                    $"TP service unable to transition from 'StopPending' to 'Stopped' in {_stopTimeToWait}, still in '{status}', will try stopping anyway.";

                // Logged without returning, so control falls through to the stop request below.
                _logger.LogError(new UnableToStopThreatProtectionException(reason), reason);
            }
            else if (status == ServiceControllerStatus.StartPending)
            {
                _logger.LogWarning(
                    "TP service 'StartPending' when stopping, will wait for 'Running', then stop");

                // A starting service is waited on until Running before the stop is issued. If it
                // does not get there, null is returned without a stop attempt.
                status = await _serviceControl.WaitFor(service, ServiceControllerStatus.Running, _startTimeToWait);
                if (status != ServiceControllerStatus.Running)
                {
                    var reason =
                        $"TP service unable to transition from 'StartPending' to 'Running' in {_startTimeToWait}, still in {status}. Cannot stop non Running state.";
                    _logger.LogErrorReport(new UnableToStopThreatProtectionException(reason), reason);
                    return new ServiceState(null);
                }
            }

            _logger.LogInformation("TP service stop");

            // Reached from Running, any pause-related status, a StartPending service that reached
            // Running, or a StopPending one that did not finish.
            var result = await _serviceControl.TryStopAndWait(service, _stopTimeToWait,
                ex => _logger.LogErrorReport(ex, "TP service unable to stop"));

            if (result == ServiceActionResult.Success)
            {
                _logger.LogInformation("TP service 'Stopped'");
                return new ServiceState(ServiceControllerStatus.Stopped);
            }

            // Both InvocationError and WaitTimeout end here, already reported once by the handler
            // above.
            _logger.LogError(new UnableToStopThreatProtectionException("TP service could not stop in time."), "TP service could not stop in time");
            return new ServiceState(null);
        }
        catch (Exception e)
        {
            _logger.LogError(new UnableToStopThreatProtectionException("TP service failed to stop.", e), "TP service failed to stop");
            return new ServiceState(null);
        }
    }

    /// <summary>
    /// Returns true only when the service was installed, or had its command line replaced, with the
    /// versioned path. An existing service that is not Stopped is stopped first through the
    /// unlocked StopService, because the caller already holds the lock. ChangeServiceFilePath's
    /// result is returned directly. Exceptions are logged as version-update failures and give
    /// false.
    /// </summary>
    private async Task<bool> EnsureServiceWithCorrectVersionExists(ServiceController service, string version, ServiceControllerStatus? state)
    {
        try
        {
            var serviceFilePath = ThreatProtectionConfig.GetThreatProtectionAppPath();
            // A null status is treated as the service not being installed.
            if (state is null)
            {
                var serviceFileName = Path.GetFileName(serviceFilePath);
                if (!TryInstallService(serviceFilePath, serviceFileName, version))
                {
                    _logger.LogErrorReport(
                        new UnableToInstallThreatProtectionException("TP service install failed, cannot start service.", Environment.StackTrace),
                        "TP service install failed, cannot start service.");
                    
                    return false;
                }

                return true;
            }

            if (state is not ServiceControllerStatus.Stopped)
            {
                var status = await StopService();
                if (status.Status is not ServiceControllerStatus.Stopped)
                {
                    _logger.LogErrorReport(
                        new UnableToStopThreatProtectionException("TP service not stopped when trying to update version before start."),
                        "TP service not stopped when trying to update version before start.");
                    
                    return false;
                }
            }

            var serviceVersionPath = BuildFilePath(serviceFilePath, version);
            return _serviceInstaller.ChangeServiceFilePath(ThreatProtectionServiceName, serviceVersionPath);
        }
        catch (Exception e)
        {
            var reason = $"Unable to change TP service version. {e}";
            _logger.LogError(new UnableToUpdateThreatProtectionVersion(reason, e), reason);
            return false;
        }
    }

    /// <summary>
    /// Installs under ThreatProtectionServiceName for both name arguments, with the versioned
    /// command line and startUp false. Errors are logged and reported as false instead of thrown.
    /// </summary>
    private bool TryInstallService(string serviceFilePath, string serviceFileName, string version)
    {
        _logger.LogInformation("TP service not installed, installing from '{TPServiceFileName}'", serviceFileName);
        
        try
        {
            var path = BuildFilePath(serviceFilePath, version);

            _serviceInstaller.Install(
                ThreatProtectionServiceName,
                ThreatProtectionServiceName,
                path,
                "NetworkProvider",
                startUp: false);
        }
        catch (Exception e)
        {
            var reason = $"Unable to install TP service with version: {version}. {e}";
            _logger.LogError(new UnableToInstallThreatProtectionException(reason, e), reason);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Quotes the executable path so the space in the folder name stays in one argument. A quoted
    /// --version argument is appended when version has non-whitespace text. Double quotes and
    /// backslashes are stripped from version so it cannot end its quotes early. Example: version
    /// 1.2"3 gives "&lt;path&gt;\dravirel-threatprotection-service.exe" --version "1.23". An empty
    /// or blank version gives just the quoted path.
    /// </summary>
    private static string BuildFilePath(string filePath, string version)
    {
        if (!string.IsNullOrWhiteSpace(version))
        {
            var safeVersion = version.Replace("\"", string.Empty).Replace("\\", string.Empty);
            return $"\"{filePath}\" --version \"{safeVersion}\"";
        }

        return $"\"{filePath}\"";
    }

    /// <summary>
    /// Removes the two query registrations made in the constructor. It does not stop the service.
    /// </summary>
    public void Dispose()
    {
        _query.Unregister<TpServiceStart, ServiceState>();
        _query.Unregister<TpServiceStop, ServiceState>();
    }
}
