/*
 * Prepares Windows before the NAT starts: it stops the RemoteAccess service if that service is
 * running or starting, then writes 0 to the IpEnableRouter value under the Tcpip parameters key.
 * Every failure is logged and swallowed, so the caller carries on.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.OS.WindowsRegistry;
using System;
using System.Linq;
using Microsoft.Win32;

namespace BrareVan.LorbeRel.Meshnet.Service;

public class DraviRelRoutingPrerequisiteManager : IDraviRelRoutingPrerequisiteManager
{
    private readonly ILogger _log;
    private readonly IRegistryManager _windowsRegistryManager;

    private const string RoutingRegistryKey = @"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters";
    private const string WindowsRoutingServiceName = "RemoteAccess";
    private const string RoutingRegistryValue = "IpEnableRouter";

    public DraviRelRoutingPrerequisiteManager(IRegistryManager windowsRegistryManager, ILogger<DraviRelRoutingPrerequisiteManager> log)
    {
        _log = log;
        _windowsRegistryManager = windowsRegistryManager;
    }

    public void ExecutePrerequisiteCleanup()
    {
        try
        {
            // The service is stopped before the registry write. A failure to stop is caught inside
            // StopService, so the write still happens.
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
            // Service names are compared case-insensitively, and a missing service gives null and
            // is skipped. Stop only requests the stop and does not wait for the Stopped status.
            var service = System.ServiceProcess.ServiceController
                .GetServices()
                .FirstOrDefault((x) => x.ServiceName.Equals(serviceName, StringComparison.CurrentCultureIgnoreCase));

            if (service?.Status == System.ServiceProcess.ServiceControllerStatus.Running
                || service?.Status == System.ServiceProcess.ServiceControllerStatus.StartPending)
            {
                service.Stop();
            }
        }
        catch (Exception e)
        {
            _log.LogError(e, "Failed to stop service");
        }
    }
}
