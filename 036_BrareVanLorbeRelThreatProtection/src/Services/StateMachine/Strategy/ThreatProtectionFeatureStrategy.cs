using System.Linq;
using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy.AdAndTrackerBlocker;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy.AdvancedBrowsingProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy.AntiMalware;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;

/// <summary>
/// The whole of threat protection: the action runs on each feature group, and succeeds when all of them do.
/// </summary>
internal sealed class ThreatProtectionFeatureStrategy(
    AntiMalwareStrategy antiMalware,
    AdvancedBrowsingProtectionStrategy advancedBrowsingProtection,
    AdAndTrackerBlockerStrategy adAndTrackerBlocker) : IThreatProtectionStrategy
{
    public async Task<bool> Execute(ExecuteAction value, ThreatProtectionFeatureTrigger callerOrigin)
    {
        var results = await Task.WhenAll(antiMalware.Execute(value, callerOrigin),
            advancedBrowsingProtection.Execute(value, callerOrigin),
            adAndTrackerBlocker.Execute(value, callerOrigin)).ConfigureAwait(false);
        return results.All(success => success);
    }
}
