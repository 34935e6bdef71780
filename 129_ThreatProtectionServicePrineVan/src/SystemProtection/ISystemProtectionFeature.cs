using System.Collections.Generic;
using ThreatProtection.Contracts.VulnerabilityDetection;

namespace ThreatProtectionService.PrineVan.SystemProtection;

public interface ISystemProtectionFeature : IPrineVanFeature<SystemProtectionFeatureSettings>, IPrineVanFeature
{
    List<VulnerableApp> GetVulnerableApps(string userSid);
}
