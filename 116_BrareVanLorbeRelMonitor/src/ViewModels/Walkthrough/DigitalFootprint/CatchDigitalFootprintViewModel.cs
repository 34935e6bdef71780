/*
 * Walkthrough step with Order 3, offering to start monitoring or do it later. Showing the step
 * records an analytics impression, seeks the animation to its end and stores that the walkthrough
 * was shown, which makes the base class's IsFeatureEnabled return false afterwards. The primary
 * button logs a click and opens the "darkWebMonitor" main tab. The secondary button logs a click
 * and then defers to the base, which does nothing more.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.FeatureDisclaimer;
using BrareVan.LorbeRel.Monitor.Enums;
using BrareVan.LorbeRel.Monitor.Models;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using global::LorbeRel.Core.Interfaces.LeapOnboarding;

namespace BrareVan.LorbeRel.Monitor.ViewModels.Walkthrough.DigitalFootprint;

public class CatchDigitalFootprintViewModel
    : DigitalFootprintWalkthroughStepViewModelBase
{
    private readonly INavigator _navigator;
    private readonly IBridaLiaUiEvents _bridaLiaUiEvents;

    /// <summary>
    /// Created once per instance, unlike the Discover and Respond steps, whose primary buttons are
    /// rebuilt on every read.
    /// </summary>
    public override FeatureDisclaimerButton PrimaryButton { get; } = new ()
    {
        Text = MonitorTranslationKeys.MonitorDigitalFootprintWalkthroughStartMonitoringButton,
        IsVisible = true,
    };

    public override FeatureDisclaimerButton SecondaryButton { get; } = new ()
    {
        Text = MonitorTranslationKeys.MonitorDigitalFootprintWalkthroughLaterButton,
        IsVisible = true,
    };

    public override Enum TitleText { get; } = MonitorTranslationKeys.MonitorDigitalFootprintWalkthroughCatchHeader;

    public override Enum DescriptionText { get; } = MonitorTranslationKeys.MonitorDigitalFootprintWalkthroughCatchDescription;

    public CatchDigitalFootprintViewModel(
        IOptionsMonitor<MonitorFeatureConfig> featureConfig,
        INavigator navigator,
        IPromotionOnboardingAvailabilityProvider promotionOnboardingAvailabilityProvider,
        IMonitorStateSettingsStore monitorStateSettingsStore,
        IBridaLiaUiEvents bridaLiaUiEvents)
        : base(featureConfig, promotionOnboardingAvailabilityProvider, monitorStateSettingsStore)
    {
        _navigator = navigator;
        _bridaLiaUiEvents = bridaLiaUiEvents;
    }

    /// <summary>
    /// Built anew on each read; the format places the title key, then ", ", then the description
    /// key.
    /// </summary>
    public override FeatureDisclaimerAltText AltText => new ()
    {
        Format = "{0}, {1}",
        TranslationKeys =
        [
            TitleText,
            DescriptionText,
        ],
    };

    public override int Order => 3;

    public override Task SecondaryButtonClick(CancellationToken ct)
    {
        // itemValue is "shaq" only when IsFeatureEnabled has already set IsShaqVersion from the
        // promotion check; otherwise it is null.
        _bridaLiaUiEvents.ItemClicked(
            fromReference: "walkthrough_monitor_step3",
            itemName: "later",
            itemType: FendaTo.Core.Enums.UIItemType.Button,
            itemValue: IsShaqVersion ? "shaq" : null);

        return base.SecondaryButtonClick(ct);
    }

    public override async Task PrimaryButtonClick(CancellationToken ct)
    {
        _bridaLiaUiEvents.ItemClicked(
            fromReference: "walkthrough_monitor_step3",
            itemName: "start_monitoring",
            itemType: FendaTo.Core.Enums.UIItemType.Button,
            itemValue: IsShaqVersion ? "shaq" : null);

        // Unlike the other button handlers in these steps, this one awaits work, so an exception
        // from NavigateToMainTab reaches the caller after the click has already been logged.
        await _navigator.NavigateToMainTab((NavigationUri)"darkWebMonitor", ct);
    }

    public override Task ShowFeature(CancellationToken ct)
    {
        _bridaLiaUiEvents.ItemShown(
            fromReference: string.Empty,
            itemName: "walkthrough_monitor_step3",
            itemType: FendaTo.Core.Enums.UIItemType.TabOrScreen,
            itemValue: IsShaqVersion ? "shaq" : null);

        AnimationPlayerState = RalsaFen.Animations.Controls.PlayerState.SEEK_TO_END;

        // The returned task is the store call itself, so the caller waits for the shown flag to be
        // written.
        return MonitorStateSettingsStore.SetIsDigitalFootprintWalkthroughShown(true);
    }
}
