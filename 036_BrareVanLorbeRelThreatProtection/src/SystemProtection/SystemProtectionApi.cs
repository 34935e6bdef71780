using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pipes;
using ThreatProtection.Contracts.VulnerabilityDetection;

namespace BrareVan.LorbeRel.ThreatProtection.UI.SystemProtection;

/// <summary>
/// Asks the TP service's pipe for the apps with known vulnerabilities of one user.
/// </summary>
internal sealed class SystemProtectionApi(IGuardedPipe pipe) : ISystemProtectionApi
{
    public Task<(bool success, List<VulnerableApp> data)> GetVulnerableApps(string userSid)
        => pipe.Query(
            new VulnerabilityDetectionCommands.GetVulnerableApps(userSid),
            new List<VulnerableApp>(),
            ReadinessPolicy.SystemProtection,
            ThreatProtectionException.FromPipeError);
}
