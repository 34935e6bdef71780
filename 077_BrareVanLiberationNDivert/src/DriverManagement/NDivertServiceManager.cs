/*
 * Starts and stops the NDivert driver service found among the device-driver services that
 * ServiceController.GetDevices lists. It skips the call when the service is already in the wanted
 * state. Service errors whose inner exception is a Win32Exception become
 * RejectedByServiceControllerException, which DriverManager answers with a reinstall. Other errors
 * are logged with the service status and rethrown.
 */
using System.ServiceProcess;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.NDivert.DriverManagement.Abstractions;
using BrareVan.Drivers.NDivert.Exceptions;

namespace BrareVan.Liberation.NDivert.DriverManagement;
internal class NDivertServiceManager(ILogger<NDivertServiceManager> logger) : INDivertServiceManager
{
    private readonly ILogger<NDivertServiceManager> _logger = logger;

    public bool IsServiceStarted()
    {
        return ServiceController.GetDevices().GetNDivertServiceController().IsRunning();
    }

    public void StartService()
    {
        if (IsServiceStarted()) return;
        ExecuteServiceAction(
            serviceController => serviceController?.StartService(),
            "start"
        );
    }

    public void StopService()
    {
        if (!IsServiceStarted()) return;
        ExecuteServiceAction(
            serviceController => serviceController?.StopService(),
            "stop"
        );
    }

    private void ExecuteServiceAction(Action<ServiceController?> action, string errorMessage)
    {
        // The controller is looked up again here; if the lookup returns null, the null-conditional
        // call in the action does nothing.
        ServiceController? serviceController = ServiceController.GetDevices().GetNDivertServiceController();
        try
        {
            action(serviceController);
        }
        catch (InvalidOperationException ioe) when (ioe.InnerException is System.ComponentModel.Win32Exception)
        {
            _logger.LogError(ioe, "Operation rejected by service controller");
            throw new RejectedByServiceControllerException("Operation rejected by service controller", ioe);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to {errorMessage} NDivert service; current serviceController status: {status}", errorMessage, serviceController?.Status);
            // The bare throw keeps the original stack trace.
            throw;
        }
    }
}
