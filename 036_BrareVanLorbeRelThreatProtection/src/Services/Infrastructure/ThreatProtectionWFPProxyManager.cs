/*
 * Switches threat-protection WFP filtering on and off through the proxy client, and touches the
 * protection layers only when IsTravisDriverEnabled reports false. On each call the rule call
 * comes first, and the feature flag is read after it.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Interfaces;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;

internal class ThreatProtectionWFPProxyManager : IThreatProtectionWfpProxyManager
{
    private readonly IThreatProtectionWfpProxyClient _threatProtectionWFPProxyClient;
    private readonly IThreatProtectionFeatureConfig _threatProtectionFeatureConfig;

    public ThreatProtectionWFPProxyManager(
        IThreatProtectionWfpProxyClient threatProtectionWFPProxyClient,
        IThreatProtectionFeatureConfig threatProtectionFeatureConfig)
    {
        _threatProtectionWFPProxyClient = threatProtectionWFPProxyClient;
        _threatProtectionFeatureConfig = threatProtectionFeatureConfig;
    }

    public async Task DisableThreatProtectionWfpRule()
    {
        await _threatProtectionWFPProxyClient.DisableThreatProtectionWfpRule();
        // When the flag is set, only the rule is disabled and the layers are left as they are.
        var isTravisDriverEnabled = await _threatProtectionFeatureConfig.IsTravisDriverEnabled();
        if (isTravisDriverEnabled)
        {
            return;
        }

        await _threatProtectionWFPProxyClient.DisableThreatProtectionLayers();
    }

    public async Task<bool> EnableThreatProtectionWfpRule()
    {
        await _threatProtectionWFPProxyClient.EnableThreatProtectionWfpRule();
        var isTravisDriverEnabled = await _threatProtectionFeatureConfig.IsTravisDriverEnabled();
        if (isTravisDriverEnabled)
        {
            // With the flag set, success is reported without enabling the layers. In neither
            // branch does the returned value include the outcome of the rule call.
            return true;
        }

        return await _threatProtectionWFPProxyClient.EnableThreatProtectionLayers();
    }

    public async Task<bool> IsServiceRunning()
    {
        // Any retries come from the client's policy, not from this method.
        return await _threatProtectionWFPProxyClient.IsServiceRunning();
    }
}
