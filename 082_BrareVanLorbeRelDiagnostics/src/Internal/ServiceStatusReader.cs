/*
 * Looks up a Windows service or device driver by name and returns its status or startup type as
 * text, or null when no name matches. Every lookup except IsServiceRunning goes through
 * ReadStatus, which takes a fresh controller list, picks the first match and disposes the whole
 * list.
 */
using System;
using System.Linq;
using System.ServiceProcess;
using BrareVan.Liberation.OS.Win32Services;
using BrareVan.LorbeRel.Diagnostics.Internal.Abstract;

namespace BrareVan.LorbeRel.Diagnostics.Internal;

public class ServiceStatusReader : IServiceStatusReader
{
    public string? GetServiceStatus(string serviceName) =>
        ReadStatus(
            ServiceController.GetServices,
            serviceName,
            StringComparison.OrdinalIgnoreCase,
            sc => sc.Status.ToString()
        );

    public string? GetServiceStartupType(string serviceName) =>
        ReadStatus(
            ServiceController.GetServices,
            serviceName,
            StringComparison.OrdinalIgnoreCase,
            sc => sc.StartType.ToString()
        );

    /// <summary>
    /// Driver names are compared with current-culture ignore-case, while service names use ordinal
    /// ignore-case.
    /// </summary>
    public string? GetDeviceDriverStatus(string driverName) =>
        ReadStatus(
            ServiceController.GetDevices,
            driverName,
            StringComparison.CurrentCultureIgnoreCase,
            sc => sc.Status.ToString()
        );

    public bool IsServiceRunning(string serviceName) =>
        new Win32ServiceManager(serviceName).IsServiceRunning();

    private static string? ReadStatus(
        Func<ServiceController[]> getControllers,
        string name,
        StringComparison comparison,
        Func<ServiceController, string> read)
    {
        // Fetched outside the try, so if this throws there are no controllers to dispose.
        ServiceController[] controllers = getControllers();

        try
        {
            ServiceController? match = controllers
                .FirstOrDefault(s => s.ServiceName.Equals(name, comparison));

            // The read runs here, before the finally disposes every controller, so the string is
            // built while the match is still usable.
            return match is null ? null : read(match);
        }
        finally
        {
            Array.ForEach(controllers, controller => controller.Dispose());
        }
    }
}
