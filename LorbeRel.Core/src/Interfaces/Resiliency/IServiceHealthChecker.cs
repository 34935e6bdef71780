using LorbeRel.Core.Contracts.Models.Resiliency;

namespace LorbeRel.Core.Interfaces.Resiliency;

public interface IServiceHealthChecker
{
    bool IsServiceReady { get; }

    ServiceStatus LastServiceStatus { get; }

    Task<ServiceStatus> GetServiceStatus();
}
