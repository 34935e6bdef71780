using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;
using ThreatProtection.Contracts;
using ThreatProtection.Contracts.WebProtection;
using ThreatProtectionSettings = BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings.ThreatProtectionSettings;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;

/// <summary>
/// A web protection feature is one engine category: it is switched through the web protection
/// manager, and its new run state comes back from the service through the state registry.
/// </summary>
internal abstract class WebCategoryStrategy(
    IWebProtectionManager webProtectionManager,
    IOptionsMonitor<ThreatProtectionSettings> settings,
    ManglerCategory category) : ThreatProtectionStrategy
{
    protected abstract TpFeatureRunState CurrentState { get; }

    protected abstract bool IsEnabledInSettings(WebProtectionSettings settings);

    public override async Task<bool> Execute(ExecuteAction value, ThreatProtectionFeatureTrigger callerOrigin)
    {
        var current = CurrentState;
        var action = value == ExecuteAction.StartByUserSettings
            ? LoadFromSettingsIfNeeded(value, settings.CurrentValue.ThreatProtectionFeatureEnabled, IsEnabledInSettings(settings.CurrentValue.WebProtection))
            : value;

        if (StateAlreadyChanged(current, action))
        {
            return true;
        }

        return IsValidStateTransition(current, action)
            && await webProtectionManager.SetCategoryEnabled(category, action == ExecuteAction.Start).ConfigureAwait(false);
    }
}
