/*
 * Shared base for the digital-footprint walkthrough steps. It holds the injected config, promotion
 * and settings-store services, and presents a disclaimer with no header that cannot be closed. It
 * also exposes IsShaqVersion and AnimationPlayerState, both of which notify on change.
 * IsFeatureEnabled is the gate for every step and also fills IsShaqVersion, which the subclasses
 * read when logging analytics, so it must run before a step is shown for that value to be
 * reported. Dismiss and close do nothing, and the click and show hooks return completed tasks
 * until a subclass overrides them.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Options;
using RalsaFen.Animations.Controls;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.FeatureDisclaimer;
using BrareVan.LorbeRel.Monitor.Models;
using global::LorbeRel.Core.Interfaces.LeapOnboarding;

namespace BrareVan.LorbeRel.Monitor.ViewModels.Walkthrough.DigitalFootprint;

public abstract class DigitalFootprintWalkthroughStepViewModelBase
    : Screen
    , IWalkthroughFeatureDisclaimer
{
    private readonly IOptionsMonitor<MonitorFeatureConfig> _featureConfig;
    private readonly IPromotionOnboardingAvailabilityProvider _promotionOnboardingAvailabilityProvider;
    private bool _isShaqVersion;

    public abstract Enum TitleText { get; }

    public abstract Enum DescriptionText { get; }

    /// <summary>
    /// Defaults to an empty button; steps that don't override it, such as the Discover and Respond
    /// secondary buttons, use this instance.
    /// </summary>
    public virtual FeatureDisclaimerButton PrimaryButton { get; } = new ();

    public virtual FeatureDisclaimerButton SecondaryButton { get; } = new ();

    public abstract FeatureDisclaimerAltText AltText { get; }

    public abstract int Order { get; }

    /// <summary>
    /// Starts idle; each shown step sets it to SEEK_TO_END when it appears.
    /// </summary>
    private PlayerState _animationPlayerState = PlayerState.IDLE;

    protected DigitalFootprintWalkthroughStepViewModelBase(
        IOptionsMonitor<MonitorFeatureConfig> featureConfig,
        IPromotionOnboardingAvailabilityProvider promotionOnboardingAvailabilityProvider,
        IMonitorStateSettingsStore monitorStateSettingsStore)
    {
        _featureConfig = featureConfig;
        _promotionOnboardingAvailabilityProvider = promotionOnboardingAvailabilityProvider;
        MonitorStateSettingsStore = monitorStateSettingsStore;
    }

    protected IMonitorStateSettingsStore MonitorStateSettingsStore { get; }

    public bool IsHeaderVisible => false;

    public bool IsCloseable => false;

    public bool IsShaqVersion
    {
        get => _isShaqVersion;
        private set
        {
            if (_isShaqVersion == value)
            {
                return;
            }

            _isShaqVersion = value;
            NotifyOfPropertyChange(nameof(IsShaqVersion));
        }
    }

    public PlayerState AnimationPlayerState
    {
        get => _animationPlayerState;
        set
        {
            if (_animationPlayerState == value)
            {
                return;
            }

            _animationPlayerState = value;
            NotifyOfPropertyChange(nameof(AnimationPlayerState));
        }
    }

    public async Task<bool> IsFeatureEnabled()
    {
        // If the feature is off in config, the step is disabled and the settings store is not
        // queried at all.
        var disableFeature = !_featureConfig.CurrentValue.IsDigitalFootprintEnabled;

        if (!disableFeature)
        {
            disableFeature = await MonitorStateSettingsStore.GetIsDigitalFootprintWalkthroughShown();
        }

        // For example, with config enabled but the walkthrough already marked as shown, this
        // returns false and leaves IsShaqVersion unchanged.
        if (disableFeature)
        {
            return false;
        }

        // Uses CancellationToken.None, so the caller cannot cancel this check.
        var isShaqVersion = await _promotionOnboardingAvailabilityProvider.IsPromotionOnboardingAvailableAsync(CancellationToken.None);
        IsShaqVersion = isShaqVersion;

        return true;
    }

    public Task Dismiss(CancellationToken ct) => Task.CompletedTask;

    public virtual Task PrimaryButtonClick(CancellationToken ct) => Task.CompletedTask;

    public virtual Task SecondaryButtonClick(CancellationToken ct) => Task.CompletedTask;

    public Task CloseButtonClick(CancellationToken ct) => Task.CompletedTask;

    public virtual Task ShowFeature(CancellationToken ct) => Task.CompletedTask;
}
