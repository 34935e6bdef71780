using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using ThreatProtection.Contracts.FeaturesControl;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;

/// <summary>
/// Without a subscription no feature can be turned on: a stop, pause or disable stops every feature
/// of the service, and any other action is refused.
/// </summary>
public sealed class NoSubscriptionStrategy(ICommandSource command) : IThreatProtectionStrategy
{
    public async Task<bool> Execute(ExecuteAction value, ThreatProtectionFeatureTrigger callerOrigin)
    {
        if (value is not (ExecuteAction.Stop or ExecuteAction.Pause or ExecuteAction.Disable))
        {
            return false;
        }

        await command.Command(new StopFeatures(), CancellationToken.None).ConfigureAwait(false);
        return true;
    }
}
