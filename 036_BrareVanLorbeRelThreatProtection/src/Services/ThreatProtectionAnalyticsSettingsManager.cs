/*
 * Passes a blockable-category switch for analytics straight to the settings IPC client and awaits
 * it. The manager keeps no state of its own and adds no checks, so the IPC client's behaviour
 * decides the whole result.
 */
using ThreatProtection.Contracts;
using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Interfaces;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

internal class ThreatProtectionAnalyticsSettingsManager : IThreatProtectionAnalyticsSettingsManager
{
    private readonly IThreatProtectionSettingsIpcClient _settingsIpcClient;

    public ThreatProtectionAnalyticsSettingsManager(
        IThreatProtectionSettingsIpcClient settingsIpcClient)
    {
        _settingsIpcClient = settingsIpcClient;
    }

    public async Task SetAnalyticsBlockableCategory(BlockableCategory category, bool enabled)
    {
        await _settingsIpcClient.SetBlockableCategoryContext(category, enabled);
    }
}
