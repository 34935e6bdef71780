using System;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdvancedBrowsingProtection;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Timers;

internal sealed class AdvancedBrowsingProtectionTimer(IThreatProtectionStateMachine stateMachine)
    : FeaturePauseTimer(stateMachine, new AdvancedBrowsingProtectionAction()), IAdvancedBrowsingProtectionTimer
{
    protected override TimeSpan Duration => StateMachine.AdvancedBrowsingProtectionPauseDuration;
}
