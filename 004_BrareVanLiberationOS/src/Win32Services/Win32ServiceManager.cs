/*
 * Controls one Windows service, named at construction, through ServiceController. Each operation
 * opens its own controller, so no status is kept between calls. Starting goes through a private
 * helper that accepts a service that is already running, then waits up to 30 seconds for Running;
 * stopping waits up to 60 seconds. The two query methods scan every service on the machine by
 * name.
 */
using BrareVan.Liberation.Shared;
using System;
using System.Linq;
using System.ServiceProcess;

namespace BrareVan.Liberation.OS.Win32Services;

public class Win32ServiceManager
{
    private readonly string _serviceName;

    public Win32ServiceManager(string serviceName)
    {
        Guard.NotEmpty(serviceName, nameof(serviceName));
        _serviceName = serviceName;
    }

    public void EnsureServiceRunning()
    {
        using (ServiceController serviceController = new ServiceController(_serviceName))
        {
            // Refresh reads the current status. Any state other than Stopped, StopPending or
            // StartPending, such as Running or Paused, is left untouched.
            serviceController.Refresh();
            switch (serviceController.Status)
            {

                case ServiceControllerStatus.Stopped:
                    StartService(serviceController);
                    // WaitForStatus throws a timeout exception if the state is not reached in
                    // time, so a slow start surfaces to the caller as an exception.
                    serviceController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                    return;

                case ServiceControllerStatus.StopPending:
                    // The service is first allowed to reach Stopped, then started as in the
                    // Stopped case.
                    serviceController.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                    StartService(serviceController);
                    serviceController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                    return;

                case ServiceControllerStatus.StartPending:
                    serviceController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                    return;

                default:
                    return;
            }
        }
    }

    public bool IsServiceInstalled()
    {
        return ServiceController.GetServices()
            .Select(s => s.ServiceName)
            .ContainsIgnoringCase(_serviceName);
    }

    public bool IsServiceRunning()
    {
        return ServiceController.GetServices()
            .Where(s => s.Status == ServiceControllerStatus.Running)
            .Select(s => s.ServiceName)
            .ContainsIgnoringCase(_serviceName);
    }

    public void StopService()
    {
        using (ServiceController serviceController = new ServiceController(_serviceName))
        {
            serviceController.Stop();
            serviceController.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(60));
        }
    }

    public void StartService()
    {
        using (ServiceController serviceController = new ServiceController(_serviceName))
        {
            StartService(serviceController);
            serviceController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
        }
    }

    private static void StartService(ServiceController sc)
    {
        try
        {
            sc.Start();
        }
        catch (InvalidOperationException)
        {
            // Start throws InvalidOperationException when the service cannot be started, including
            // when another caller has just started it. After a refresh, a Running service counts
            // as success; any other state rethrows the original exception.
            sc.Refresh();
            if (sc.Status == ServiceControllerStatus.Running)
            {
                return;
            }
            throw;
        }
    }
}
