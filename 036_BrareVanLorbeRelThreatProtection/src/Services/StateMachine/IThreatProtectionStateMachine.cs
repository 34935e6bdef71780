using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;

public interface IThreatProtectionStateMachine
{
    event PropertyChangedEventHandler PropertyChanged;
    TimeSpan AntiMalwarePauseDuration { get; set; }
    TimeSpan AdvancedBrowsingProtectionPauseDuration { get; set; }
    TimeSpan AdAndTrackerBlockerPauseDuration { get; set; }
    Task<bool> ExecuteStateChange(IThreatProtectionStateMachineAction featureAction, Strategy.ExecuteAction action, ThreatProtectionFeatureTrigger callerOrigin);
}
