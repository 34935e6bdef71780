using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;

/// <summary>
/// Without a subscription no feature can be changed.
/// </summary>
public sealed class NoSubscriptionStrategy : IThreatProtectionStrategy
{
    public Task<bool> Execute(ExecuteAction value, ThreatProtectionFeatureTrigger callerOrigin) => Task.FromResult(false);
}
