/*
 * Controls the Windows service named in WinServiceName and tells the rest of the app when it stops
 * or runs. Start, stop and stop-without-waiting share one static semaphore, so they never overlap.
 * They also share _expectedServiceState, the last status this class recorded, and log whenever the
 * live status disagrees with it. A stop first tries the service manager client and waits. If the
 * service is not stopped afterwards, it falls back to the proxy client without waiting. Status
 * changes are published as ThreatProtectionServiceStatusChanged, which ThreatProtectionFeature
 * handles. Exceptions are reported and never rethrown.
 */
using System;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Errors;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Clients;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Interfaces;
using LorbeRel.Core.Interfaces.Resiliency;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

internal class ThreatProtectionServiceRunner : IThreatProtectionServiceRunner
{
    private const string WinServiceName = "dravirel-threatprotection-service";

    /// <summary>
    /// Static, so all instances guard the same service, not just one runner.
    /// </summary>
    private static readonly SemaphoreSlim Semaphore = new SemaphoreSlim(1, 1);

    private readonly IThreatProtectionProxyClient _client;
    private readonly ILogger _log;
    private readonly IServiceInformationProvider _serviceInformation;
    private readonly IServiceStopWaiter _serviceStopWaiter;
    private readonly IEventFacade _eventFacade;
    private readonly IWinServiceManagerClient _winServiceManagerClient;

    /// <summary>
    /// Starts as Stopped and is updated after each start or stop attempt. It is used only for
    /// mismatch logging and error messages, never to decide an action.
    /// </summary>
    private ServiceControllerStatus _expectedServiceState = ServiceControllerStatus.Stopped;

    public ThreatProtectionServiceRunner(IThreatProtectionProxyClient client,
        IWinServiceManagerClient winServiceManagerClient,
        IServiceStopWaiter serviceStopWaiter,
        IEventFacade eventFacade,
        IServiceInformationProvider serviceInformation,
        ILoggerFactory loggerFactory)
    {
        _client = client;
        _serviceStopWaiter = serviceStopWaiter;
        _eventFacade = eventFacade;
        _serviceInformation = serviceInformation;
        _winServiceManagerClient = winServiceManagerClient;
        _log = loggerFactory.CreateLogger("ThreatProtection");
    }

    public bool IsRunningOrPending()
    {
        var state = ServiceState();

        // Every status except Stopped counts as running, including StartPending, StopPending and
        // Paused.
        return state != ServiceControllerStatus.Stopped;
    }

    public ServiceControllerStatus ServiceState()
        => _serviceInformation.GetServiceControllerStatus(WinServiceName);

    public async Task StartService(string version = "")
    {
        try
        {
            await Semaphore.WaitAsync();
            _log.LogInformation("Starting Threat protection service");

            var serviceStatus = ServiceState();
            if (serviceStatus != _expectedServiceState)
            {
                _log.LogError("While starting TP expected state was {_expectedServiceState}, but found {serviceStatus}.",
                    _expectedServiceState, serviceStatus);
            }

            // Only a fully stopped service is started. Any pending or running status is simply
            // recorded.
            if (serviceStatus == ServiceControllerStatus.Stopped)
            {
                await _client.StartThreatProtectionService(version);
                // This is read right after the start call returns, so it may record StartPending
                // rather than Running.
                _expectedServiceState = ServiceState();
            }
            else
            {
                _expectedServiceState = serviceStatus;
            }
        }
        catch (Exception ex)
        {
            _log.LogErrorReport(new UnableToStartThreatProtectionException($"TP service start crashed with expected state: {_expectedServiceState}", ex), "Error");
        }
        finally
        {
            Semaphore.Release();
        }
    }

    public async Task StopService()
    {
        try
        {
            try
            {
                await Semaphore.WaitAsync();
                var serviceState = ServiceState();
                if (serviceState != _expectedServiceState)
                {
                    _log.LogError("While stopping TP expected state was {_expectedServiceState}, but found {serviceStatus}",
                        _expectedServiceState, serviceState);
                }

                if (serviceState == ServiceControllerStatus.Running)
                {
                    // The service manager stop is tried first and waited on. The proxy client is
                    // used only if the service is not Stopped afterwards.
                    var stopServiceSuccess = await StopServiceDirectly(waitForStatusChange: true);
                    if (!stopServiceSuccess)
                    {
                        // The fallback is discarded without awaiting, so it may still be running
                        // after the semaphore is released, and its exceptions are not caught here.
                        _ = StopServiceViaController();
                    }
                }
                else
                {
                    // A service that is not Running is left alone, but its current status is still
                    // recorded and published so listeners resynchronize.
                    _expectedServiceState = serviceState;
                    await PublishStatus(_expectedServiceState);
                }
            }
            catch (Exception ex)
            {
                _log.LogErrorReport(new UnableToStopThreatProtectionException($"TP service stop crashed with expected state: {_expectedServiceState}", ex), "Error");

                // After a failure, the live status is re-read and published, so
                // ThreatProtectionFeature still gets a state update.
                _expectedServiceState = ServiceState();
                await PublishStatus(_expectedServiceState);
            }
        }
        finally
        {
            _log.LogInformation("TP service stop finished with service state: {serviceState}", _expectedServiceState);

            Semaphore.Release();
        }
    }

    public async Task StopWithoutWaiting()
    {
        //WinServiceManager stop should be fast enough to just run it without waiting
        //No need for status waivers, not going to wait for it anyways
        try
        {
            await Semaphore.WaitAsync();
            // Synchronization is paused, and the pause is awaited before the stop, whatever the
            // service status.
            await _eventFacade.PublishAsync(new PauseThreatProtectionSynchronizationRequested());

            if (ServiceState() == ServiceControllerStatus.Running)
            {
                // Without waiting, a stop still in progress reads as not Stopped, so this returns
                // false and logs. The result is ignored here and no status is published.
                await StopServiceDirectly(waitForStatusChange: false);
            }
        }
        catch (Exception ex)
        {
            _log.LogErrorReport(new UnableToStopThreatProtectionException($"TP service stop without waiting crashed with expected state: {_expectedServiceState}", ex), "Error");
        }
        finally
        {
            Semaphore.Release();
        }
    }

    private async Task<bool> StopServiceDirectly(bool waitForStatusChange)
    {
        await _winServiceManagerClient.Stop();

        if (waitForStatusChange)
        {
            await _serviceStopWaiter.WaitForServiceToStop(WinServiceName);
            // When waiting, the status is published once the waiter returns, before the final
            // status is recorded.
            await PublishStatus(ServiceState());
        }

        // Success means the service reads Stopped at this moment. Any other status, such as
        // StopPending, returns false.
        _expectedServiceState = ServiceState();
        if (_expectedServiceState == ServiceControllerStatus.Stopped)
        {
            return true;
        }

        _log.LogError("TP service stop was not successful, exiting with service state: {expectedServiceState}, stop was run with waiting: {waitRequired}",
            _expectedServiceState, waitForStatusChange);

        return false;
    }

    private async Task StopServiceViaController()
    {
        await _client.StopThreatProtectionService();
    }

    private async Task PublishStatus(ServiceControllerStatus status)
    {
        // Only Stopped maps to Stopped. Every other status, including StopPending or StartPending,
        // is published as Started.
        if (status == ServiceControllerStatus.Stopped)
        {
            await _eventFacade.PublishAsync(new ThreatProtectionServiceStatusChanged(ThreatProtectionServiceState.Stopped));
        }
        else
        {
            await _eventFacade.PublishAsync(new ThreatProtectionServiceStatusChanged(ThreatProtectionServiceState.Started));
        }
    }
}
