/*
 * Backs the older express-setup onboarding page where the user can tick threat protection on or
 * off. The page's own state object is created once in the constructor and exposed through
 * ViewState. Both the toggle handler and Save read its IsChecked flag: the toggle only sends
 * analytics, and Save is where the feature is actually turned on. The two link methods hand
 * straight off to the URL opener and return its task to the caller.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.OldOnboarding;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.OldOnboarding;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.OldOnboarding
{
    internal class OldOnboardingViewModel : Screen, IOldOnboardingFeature, IZoneState<OldOnboardingViewState>
    {
        public OldOnboardingViewState ViewState { get; }

        private readonly IOpenThreatProtectionUrl _openThreatProtectionUrl;
        private readonly IThreatProtectionAnalytics _threatProtectionAnalytics;
        private readonly OldOnboardingFeatureEnabler _featureEnabler;

        public OldOnboardingViewModel(
            IOpenThreatProtectionUrl openThreatProtectionUrl,
            OldOnboardingFeatureEnabler featureEnabler,
            IThreatProtectionAnalytics threatProtectionAnalytics)
        {
            _openThreatProtectionUrl = openThreatProtectionUrl;
            _threatProtectionAnalytics = threatProtectionAnalytics;
            _featureEnabler = featureEnabler;
            ViewState = new OldOnboardingViewState();
        }

        /// <summary>
        /// Reads IsChecked at the moment of the call, so the "turn_on" or "turn_off" zone reports
        /// whatever value the flag holds when this runs.
        /// </summary>
        public void OnThreatProtectionToggled()
        {
            _threatProtectionAnalytics.SwitchClicked(
                screenName: "onboarding_express_setup",
                itemName: "onboarding_threat_protection",
                zone: ViewState.IsChecked ? "turn_on" : "turn_off");
        }

        public Task OpenPrivacyPolicy()
        {
            return _openThreatProtectionUrl.OpenThreatProtectionPrivacyPolicy();
        }

        public Task OpenTermsOfService()
        {
            return _openThreatProtectionUrl.OpenThreatProtectionTermsOfService();
        }

        /// <summary>
        /// Only acts when the box is ticked. An unticked box does nothing here and completes at
        /// once; it does not turn the feature off.
        /// </summary>
        public async Task Save()
        {
            if (ViewState.IsChecked)
            {
                await _featureEnabler.Enable();
            }
        }
    }
}
