/*
 * Clears Windows' own IP routing before the meshnet NAT starts, by stopping the RemoteAccess
 * service if it is running or starting and writing 0 to the IpEnableRouter value under the Tcpip
 * parameters key. StopService catches its own errors, so the registry write is still tried when
 * stopping fails. Failures are logged and never reach the caller.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.OS.WindowsRegistry;
using System;
using System.Linq;
using System.ServiceProcess;

namespace LorbeRel.Service.Meshnet;

public class DraviRelRoutingPrerequisiteManager : IDraviRelRoutingPrerequisiteManager
{
    private const string RoutingRegistryKey = @"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters";
    private const string WindowsRoutingServiceName = "RemoteAccess";
    private const string RoutingRegistryValue = "IpEnableRouter";
    private readonly ILogger _log;
    private readonly IRegistryManager _windowsRegistryManager;

    public DraviRelRoutingPrerequisiteManager(IRegistryManager windowsRegistryManager, ILogger<DraviRelRoutingPrerequisiteManager> log)
    {
        _log = log;
        _windowsRegistryManager = windowsRegistryManager;
    }

    public void ExecutePrerequisiteCleanup()
    {
        try
        {
            StopService(WindowsRoutingServiceName);
            _windowsRegistryManager.SetLocalMachineRegistryValue(RoutingRegistryKey, RoutingRegistryValue, 0, RegistryValueKind.Unknown);
        }
        catch (Exception e)
        {
            _log.LogErrorReport(e, "Failed to execute routing prerequisite cleanup");
        }
    }

    private void StopService(string serviceName)
    {
        try
        {
            // The name match ignores case. If no service has this name the result is null and
            // nothing is stopped.
            var service = ServiceController.GetServices().FirstOrDefault(x => x.ServiceName.Equals(serviceName, StringComparison.CurrentCultureIgnoreCase));
            if (service?.Status is ServiceControllerStatus.Running or ServiceControllerStatus.StartPending)
            {
                // ServiceController.Stop does not wait for the Stopped status, so the registry
                // write may run while the service is still shutting down.
                service.Stop();
            }
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Failed to stop service");
        }
    }
}
