using System.ServiceProcess;
using BrareVan.Drivers.NDivert.Models;

namespace BrareVan.Liberation.NDivert.DriverManagement;

internal static class ServiceControllerExtensions
{
    /// <summary>
    /// The NDivert device service, found by service name or else by display name; null when it is
    /// not installed.
    /// </summary>
    public static ServiceController? GetNDivertServiceController(this ServiceController[] devices) =>
        devices.FirstOrDefault(s => s.ServiceName.Equals(Constants.DriverName, StringComparison.OrdinalIgnoreCase))
        ?? devices.FirstOrDefault(s => s.DisplayName.Equals(Constants.DriverDisplayName, StringComparison.OrdinalIgnoreCase));

    public static bool IsRunning(this ServiceController? serviceController) =>
        serviceController?.Status == ServiceControllerStatus.Running;

    public static void StartService(this ServiceController serviceController)
    {
        serviceController.Start();
        serviceController.WaitForStatus(ServiceControllerStatus.Running, Constants.ServiceStateTransitionTimeout);
    }

    public static void StopService(this ServiceController serviceController)
    {
        serviceController.Stop();
        serviceController.WaitForStatus(ServiceControllerStatus.Stopped, Constants.ServiceStateTransitionTimeout);
    }
}
