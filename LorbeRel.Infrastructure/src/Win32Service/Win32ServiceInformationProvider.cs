using System.ServiceProcess;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.Resiliency;

namespace LorbeRel.Infrastructure.Win32Service;

/// <summary> Windows services' state from the service control manager; a service that is not installed reads as Stopped / Unknown. </summary>
public class Win32ServiceInformationProvider : IServiceInformationProvider
{
    public ServiceControllerStatus GetServiceControllerStatus(string serviceName)
    {
        using var controller = Find(serviceName);
        return controller?.Status ?? ServiceControllerStatus.Stopped;
    }

    public bool IsServiceInstalled(string serviceName)
    {
        using var controller = Find(serviceName);
        return controller != null;
    }

    public ServiceStatus GetServiceStatus(string serviceName) => IsServiceInstalled(serviceName)
        ? GetServiceControllerStatus(serviceName) switch
        {
            ServiceControllerStatus.Running => ServiceStatus.Active,
            ServiceControllerStatus.Stopped => ServiceStatus.Stopped,
            _ => ServiceStatus.Inactive
        }
        : ServiceStatus.Unknown;

    private static ServiceController? Find(string serviceName)
    {
        if (!OperatingSystem.IsWindows())
        {
            return null;
        }

        var services = ServiceController.GetServices();
        var found = services.FirstOrDefault(s => string.Equals(s.ServiceName, serviceName, StringComparison.OrdinalIgnoreCase));
        foreach (var service in services.Where(s => s != found))
        {
            service.Dispose();
        }

        return found;
    }
}
