using ThreatProtection.Contracts;
using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Interfaces;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

public interface IThreatProtectionAnalyticsSettingsManager
{
    Task SetAnalyticsBlockableCategory(BlockableCategory category, bool enabled);
}
