using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;

public class ThreatProtectionFeatureAction : IThreatProtectionStateMachineAction
{
}
