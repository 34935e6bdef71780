using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;

public interface IThreatProtectionUrlProvider
{
    Task<string> GetMonitoringUrl();
}
