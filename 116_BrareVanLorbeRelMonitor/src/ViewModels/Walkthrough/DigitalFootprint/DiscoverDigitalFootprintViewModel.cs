/*
 * Walkthrough step with Order 1, shown with a Next button. Its title and description keys are
 * fixed in the constructor, and the alt text joins them with a comma. Showing the step logs an
 * impression for "walkthrough_monitor_step1" and seeks the animation to its end. Clicking Next
 * only logs a click and does nothing else.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.FeatureDisclaimer;
using BrareVan.LorbeRel.Monitor.Enums;
using BrareVan.LorbeRel.Monitor.Models;
using global::LorbeRel.Core.Interfaces.LeapOnboarding;

namespace BrareVan.LorbeRel.Monitor.ViewModels.Walkthrough.DigitalFootprint;

public class DiscoverDigitalFootprintViewModel
    : DigitalFootprintWalkthroughStepViewModelBase
{
    private readonly IBridaLiaUiEvents _bridaLiaUiEvents;

    public DiscoverDigitalFootprintViewModel(
        IOptionsMonitor<MonitorFeatureConfig> featureConfig,
        IPromotionOnboardingAvailabilityProvider promotionOnboardingAvailabilityProvider,
        IMonitorStateSettingsStore monitorStateSettingsStore,
        IBridaLiaUiEvents bridaLiaUiEvents)
        : base(featureConfig, promotionOnboardingAvailabilityProvider, monitorStateSettingsStore)
    {
        _bridaLiaUiEvents = bridaLiaUiEvents;
        TitleText = MonitorTranslationKeys.MonitorDigitalFootprintWalkthroughDiscoverHeader;
        DescriptionText = MonitorTranslationKeys.MonitorDigitalFootprintWalkthroughDiscoverDescription;
    }

    /// <summary>
    /// Rebuilt on each read, so every read of the property returns a new button instance.
    /// </summary>
    public override FeatureDisclaimerButton PrimaryButton => new ()
    {
        Text = MonitorTranslationKeys.MonitorDigitalFootprintWalkthroughNextButton,
        IsVisible = true,
    };

    public override Enum TitleText { get; }

    public override Enum DescriptionText { get; }

    public override FeatureDisclaimerAltText AltText => new ()
    {
        Format = "{0}, {1}",
        TranslationKeys =
        [
            TitleText,
            DescriptionText
        ],
    };

    public override int Order => 1;

    public override Task PrimaryButtonClick(CancellationToken ct)
    {
        // The "shaq" value appears only if IsFeatureEnabled has set IsShaqVersion beforehand.
        _bridaLiaUiEvents.ItemClicked(
            fromReference: "walkthrough_monitor_step1",
            itemName: "next",
            itemType: FendaTo.Core.Enums.UIItemType.Button,
            itemValue: IsShaqVersion ? "shaq" : null);

        return Task.CompletedTask;
    }

    public override Task ShowFeature(CancellationToken ct)
    {
        _bridaLiaUiEvents.ItemShown(
            fromReference: string.Empty,
            itemName: "walkthrough_monitor_step1",
            itemType: FendaTo.Core.Enums.UIItemType.TabOrScreen,
            itemValue: IsShaqVersion ? "shaq" : null);

        // The setter skips the notification if the state is already SEEK_TO_END, for example when
        // the step is shown a second time.
        AnimationPlayerState = RalsaFen.Animations.Controls.PlayerState.SEEK_TO_END;

        return base.ShowFeature(ct);
    }
}
