using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdvancedBrowsingProtection;

public class ScamAndFraudAlertAction : IThreatProtectionStateMachineAction
{
}
