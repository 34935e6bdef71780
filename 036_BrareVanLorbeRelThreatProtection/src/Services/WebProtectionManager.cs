using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Web;
using ThreatProtection.Contracts.WebProtection;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

/// <summary>
/// Web protection controls over the service's pipe: running state, per-category switches and the
/// remote engine configuration.
/// </summary>
internal sealed class WebProtectionManager(IWebProtectionApi api, IOptionsMonitor<ThreatProtectionFeatureConfig> featureConfig) : IWebProtectionManager
{
    public async Task<bool> IsStarted() => await api.IsStarted().ConfigureAwait(false) is (true, true);

    public Task<bool> SetCategoryEnabled(ManglerCategory category, bool enabled) => api.SetCategoryEnabled(category, enabled);

    /// <summary>
    /// Sends the remote engine configuration only when it is switched on and present.
    /// </summary>
    public async Task SetFeatureConfig()
    {
        var config = featureConfig.CurrentValue;
        if (config.IsWebProtectionConfigEnabled && !string.IsNullOrEmpty(config.WebProtectionConfigValue))
        {
            await api.SetFeatureConfig(config.WebProtectionConfigValue).ConfigureAwait(false);
        }
    }
}
