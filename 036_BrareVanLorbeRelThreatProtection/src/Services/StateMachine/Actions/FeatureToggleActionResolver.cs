/*
 * Chooses what a feature toggle does from the current state. Only Disabled starts the feature,
 * while Enabled, Paused and any other value stop it.
 */
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;

public static class FeatureToggleActionResolver
{
    public static ExecuteAction Resolve(ThreatProtectionFeatureState currentState)
    {
        // A paused feature is stopped by the toggle, not started.
        return currentState switch
        {
            ThreatProtectionFeatureState.Disabled => ExecuteAction.Start,
            ThreatProtectionFeatureState.Enabled => ExecuteAction.Stop,
            ThreatProtectionFeatureState.Paused => ExecuteAction.Stop,
            _ => ExecuteAction.Stop
        };
    }
}
