/*
 * Provides the threat protection step inside the newer onboarding flow, exposing its title,
 * description, analytics screen name and position to that flow. The navigator arrives later
 * through OnNavigationInitialized, not through the constructor, so every navigation call has to
 * cope with it still being null. The four commands built in the constructor wrap private handlers,
 * and each handler logs a button click to analytics before acting. Enable and Later both move on
 * to the next step; the two hyperlink commands read localized URLs from remote config and open
 * them in the browser.
 */
using CommunityToolkit.Mvvm.Input;
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Onboarding;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Settings;
using BrareVan.Infrastructure.Settings.Options.Localized;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Onboarding
{
    public class OnboardingViewModel : Screen, IOnboardingStep
    {
        private IOnboardingNavigator? _navigator;
        private readonly IBrowser _browser;
        private readonly IOptionsMonitor<RemoteConfig> _remoteConfig;
        private readonly IThreatProtectionAnalytics _analytics;
        private readonly OnboardingFeatureEnabler _featureEnabler;
        private bool _actionTaken;

        public OnboardingViewModel(
            OnboardingFeatureEnabler featureEnabler,
            ICommandFactory commandFactory,
            IBrowser browser,
            IOptionsMonitor<RemoteConfig> remoteConfig,
            IThreatProtectionAnalytics analytics)
        {
            _featureEnabler = featureEnabler;
            _browser = browser;
            _remoteConfig = remoteConfig;
            _analytics = analytics;

            // Each command is created with a string name and a handler that takes a
            // CancellationToken, matching the signatures of the private methods below.
            EnableCommand = commandFactory.Create("EnableClicked", EnableClicked);
            LaterCommand = commandFactory.Create("LaterClicked", LaterClicked);
            OpenPrivacyHyperLinkCommand
                = commandFactory.Create("OpenPrivacyHyperLinkCommand", OpenPrivacyHyperLinkPage);
            OpenTermsHyperLinkCommand
                = commandFactory.Create("OpenTermsHyperLinkCommand", OpenTermsHyperLinkPage);
        }

        public IAsyncRelayCommand OpenPrivacyHyperLinkCommand { get; }

        public IAsyncRelayCommand OpenTermsHyperLinkCommand { get; }

        public IAsyncRelayCommand EnableCommand { get; }

        public IAsyncRelayCommand LaterCommand { get; }

        public string AnalyticsScreenName => "onboarding_tp_pro_screen";

        public string Title => ThreatProtectionTranslationKeys.OnboardingThreatProtectionStepTitle.GetEnumValue();

        public string Description => ThreatProtectionTranslationKeys.OnboardingThreatProtectionStepDescription.GetEnumValue();

        public int Position => 20;

        public void OnNavigationInitialized(IOnboardingNavigator navigator)
        {
            _navigator = navigator;
        }

        /// <summary>
        /// The equality guard means change notification fires only on a real change. With no
        /// argument, Caliburn's NotifyOfPropertyChange takes the caller's member name, so it raises
        /// "ActionTaken".
        /// </summary>
        public bool ActionTaken
        {
            get => _actionTaken;
            set
            {
                if (_actionTaken == value)
                {
                    return;
                }

                _actionTaken = value;
                this.NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// The base activation runs first, and only then is the screen-shown event logged. The tab
        /// name is an empty string and there is no zone.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            _analytics.TabOrScreenShowed(
                tabName: string.Empty,
                AnalyticsScreenName,
                zone: null);
        }

        /// <summary>
        /// Order matters here: the click is logged, ActionTaken is set, the enabler is called, and
        /// only then does navigation start with a 1000 ms span. Later uses a shorter 250 ms span.
        /// </summary>
        private async Task EnableClicked(CancellationToken cancellationToken)
        {
            _analytics.ButtonClicked(AnalyticsScreenName, "turn_on", zone: null);
            ActionTaken = true;
            _featureEnabler.Enable();
            // If the navigator has not been set yet, the null-conditional yields null and ?? swaps
            // in a completed task. The await then finishes at once instead of throwing.
            await (_navigator?.UpdateAccessibilityLabelAndNavigateToNext(
                TimeSpan.FromMilliseconds(1000),
                cancellationToken) ?? Task.CompletedTask);
        }

        private async Task LaterClicked(CancellationToken cancellationToken)
        {
            _analytics.ButtonClicked(AnalyticsScreenName, "later", zone: null);
            await (_navigator?.UpdateAccessibilityLabelAndNavigateToNext(
                TimeSpan.FromMilliseconds(250),
                cancellationToken) ?? Task.CompletedTask);
        }

        private async Task OpenPrivacyHyperLinkPage(CancellationToken ct)
        {
            _analytics.ButtonClicked(AnalyticsScreenName, "privacy_policy", zone: null);
            // CurrentValue is read on each click, so a remote config change made after
            // construction is picked up without rebuilding the view model.
            await OpenUrl(_remoteConfig.CurrentValue.PrivacyPolicyUrlLocalized.GetCurrent());
        }

        private async Task OpenTermsHyperLinkPage(CancellationToken ct)
        {
            _analytics.ButtonClicked(AnalyticsScreenName, "terms_of_service", zone: null);
            await OpenUrl(_remoteConfig.CurrentValue.TermsOfServiceUrlLocalized.GetCurrent());
        }

        /// <summary>
        /// When the localized URL resolves to null, the browser is not opened. The analytics click
        /// has already been sent by the caller either way.
        /// </summary>
        private async Task OpenUrl(string? webUrl)
        {
            if (webUrl is not null)
            {
                await _browser.Open(webUrl);
            }
        }
    }
}
