using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Events;

namespace BrareVan.LorbeRel.ThreatProtection.Runner;

/// <summary>
/// Starts (installing or repointing it to the version) and stops the Threat Protection Windows service.
/// </summary>
public interface IThreatProtectionWindowsService
{
    Task<ServiceState> StartService(TpServiceStart query);

    Task<ServiceState> StopService(TpServiceStop query);
}
