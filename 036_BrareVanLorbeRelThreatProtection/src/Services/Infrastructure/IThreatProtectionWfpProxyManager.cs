using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Interfaces;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;

public interface IThreatProtectionWfpProxyManager
{
    Task DisableThreatProtectionWfpRule();
    Task<bool> EnableThreatProtectionWfpRule();
    Task<bool> IsServiceRunning();
}
