namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;

/// <summary>
/// Names the feature a state change is for; the strategy resolver picks the strategy by it.
/// </summary>
public interface IThreatProtectionStateMachineAction
{
}
