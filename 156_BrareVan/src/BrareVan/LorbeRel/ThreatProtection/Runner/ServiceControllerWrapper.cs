/*
 * Exposes the local machine's installed services through the contract by calling
 * ServiceController.GetServices.
 */
using System.ServiceProcess;
using BrareVan.LorbeRel.ThreatProtection.Runner.Contracts;

namespace BrareVan.LorbeRel.ThreatProtection.Runner;

public class ServiceControllerWrapper : IServiceControllerWrapper
{
    public ServiceController[]? GetServices() => ServiceController.GetServices();
}
