using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdAndTrackerBlocker;

public class AdBlockerAction : IThreatProtectionStateMachineAction
{
}
