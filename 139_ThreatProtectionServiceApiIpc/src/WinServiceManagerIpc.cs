/*
 * Lets an IPC client ask the Windows service to stop. Stop logs the request, then schedules a
 * detached task that opens the service by its fixed name and stops it unless it is already
 * stopping or stopped. It replies Successful without waiting for the stop to finish.
 */
using System;
using System.ServiceProcess;
using System.Threading.Tasks;
using ThreatProtection.Contracts.Ipc;
using ThreatProtection.Contracts.Ipc.Models;
using ThreatProtectionService.Core.Interfaces.CrashReporting;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes;
using BrareVan.Infrastructure.Logging.Extensions;

namespace ThreatProtectionService.Api.Ipc;

public class WinServiceManagerIpc : IWinServiceManagerIpc, IServe<IWinServiceManagerIpc>
{
    private readonly ILogger<WinServiceManagerIpc> _logger;
    private readonly ICrashReporting _crashReporting;

    public WinServiceManagerIpc(ILogger<WinServiceManagerIpc> logger, ICrashReporting crashReporting)
    {
        _logger = logger;
        _crashReporting = crashReporting;
    }

    public async Task<CommandResponseDto> Stop()
    {
        try
        {
            await Task.Run(() =>
            {
                _logger.LogInformationForReport("Quiting the service");

                // Don't wait for stop, because we can be inside of the service's thread
                _ = Task.Run(() =>
                {
                    try
                    {
                        var serviceController = global::ServiceControl.ServiceControllers.Open("dravirel-threatprotection-service");

                        // Stop is requested only in other states, so a repeated request while the
                        // service is shutting down does nothing further.
                        if (serviceController.Status != ServiceControllerStatus.StopPending &&
                            serviceController.Status != ServiceControllerStatus.Stopped)
                        {
                            serviceController.Stop();
                        }
                    }
                    catch (Exception exception)
                    {
                        _logger.LogErrorForReport(exception, "Failed to stop Threat Protection Service");
                    }
                });
            });
            // Successful means the stop was scheduled, not that the service has stopped. A failure
            // to stop shows up only in the log.
            return new CommandResponseDto {State = ResponseState.Successful};
        }
        catch (Exception exception)
        {
            _logger.LogErrorForReport(exception, exception.Message);
            _crashReporting.SendException(exception);
            return new CommandResponseDto {State = ResponseState.Unsuccessful, Error = exception.Message};
        }
    }
}
