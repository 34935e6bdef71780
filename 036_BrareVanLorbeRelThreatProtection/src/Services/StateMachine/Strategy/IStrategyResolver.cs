using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;

public interface IStrategyResolver
{
    Task<IThreatProtectionStrategy> Resolve(IThreatProtectionStateMachineAction action);
}
