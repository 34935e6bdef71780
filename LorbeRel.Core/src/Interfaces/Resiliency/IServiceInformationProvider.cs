using System.ServiceProcess;
using LorbeRel.Core.Contracts.Models.Resiliency;

namespace LorbeRel.Core.Interfaces.Resiliency;

public interface IServiceInformationProvider
{
    ServiceControllerStatus GetServiceControllerStatus(string serviceName);

    bool IsServiceInstalled(string serviceName);

    ServiceStatus GetServiceStatus(string serviceName);
}
