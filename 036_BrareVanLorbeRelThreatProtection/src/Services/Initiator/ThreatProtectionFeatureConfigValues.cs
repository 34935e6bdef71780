/*
 * Answers IsTravisDriverEnabled queries, such as the one ProtocolChangeProxy sends, by passing
 * them on to the threat protection feature config. The handler is registered in the constructor
 * and removed on Dispose.
 */
using System;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Runner.Contracts.Events;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator;

internal class ThreatProtectionFeatureConfigValues : IDisposable
{
    private readonly IThreatProtectionFeatureConfig _threatProtectionFeatureConfig;
    private readonly IQueryTarget _queryTarget;

    public ThreatProtectionFeatureConfigValues(
        IThreatProtectionFeatureConfig threatProtectionFeatureConfig,
        IQueryTarget queryTarget)
    {
        _threatProtectionFeatureConfig = threatProtectionFeatureConfig;
        _queryTarget = queryTarget;
        _queryTarget.Add<IsTravisDriverEnabled, bool>(IsTravisDriverEnabled);
    }

    public void Dispose()
    {
        _queryTarget.Remove<IsTravisDriverEnabled, bool>();
    }

    private Task<bool> IsTravisDriverEnabled(IsTravisDriverEnabled _)
    {
        // Nothing in the query payload is used, and the config's task is returned as it is.
        return _threatProtectionFeatureConfig.IsTravisDriverEnabled();
    }
}
