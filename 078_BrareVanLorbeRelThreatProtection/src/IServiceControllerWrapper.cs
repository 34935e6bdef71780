/*
 * Declares an abstraction whose single method returns an array of ServiceController instances.
 */
using System.ServiceProcess;

namespace BrareVan.LorbeRel.ThreatProtection.Runner.Contracts
{
    public interface IServiceControllerWrapper
    {
        ServiceController[] GetServices();
    }
}
