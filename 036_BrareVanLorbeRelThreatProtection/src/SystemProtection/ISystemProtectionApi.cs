using System.Collections.Generic;
using System.Threading.Tasks;
using ThreatProtection.Contracts.VulnerabilityDetection;

namespace BrareVan.LorbeRel.ThreatProtection.UI.SystemProtection;

public interface ISystemProtectionApi
{
    Task<(bool success, List<VulnerableApp> data)> GetVulnerableApps(string userSid);
}
