using System;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdAndTrackerBlocker;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Timers;

internal sealed class AdAndTrackerBlockerTimer(IThreatProtectionStateMachine stateMachine)
    : FeaturePauseTimer(stateMachine, new AdAndTrackerBlockerAction()), IAdAndTrackerBlockerTimer
{
    protected override TimeSpan Duration => StateMachine.AdAndTrackerBlockerPauseDuration;
}
