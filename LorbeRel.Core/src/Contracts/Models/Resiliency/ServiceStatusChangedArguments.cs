namespace LorbeRel.Core.Contracts.Models.Resiliency;

public class ServiceStatusChangedArguments(ServiceStatus status)
{
    public ServiceStatus Status { get; } = status;
}
