using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;
using ThreatProtection.Contracts;
using ThreatProtection.Contracts.WebProtection;
using ThreatProtectionSettings = BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings.ThreatProtectionSettings;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy.AdAndTrackerBlocker;

internal sealed class CookieBannerHiderStrategy(
    ThreatProtectionFeatureStates states,
    IWebProtectionManager webProtectionManager,
    IOptionsMonitor<ThreatProtectionSettings> settings) : WebCategoryStrategy(webProtectionManager, settings, ManglerCategory.CookiesConsentHider)
{
    protected override TpFeatureRunState CurrentState => states.CookieBannerHiderState;

    protected override bool IsEnabledInSettings(WebProtectionSettings settings) => settings.CookieBannerHiderCategoryEnabled;
}
