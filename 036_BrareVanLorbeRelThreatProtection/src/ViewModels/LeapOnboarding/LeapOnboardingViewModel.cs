/*
 * Backs one step of an onboarding flow in which the user keeps or switches off three protection
 * features, all on by default. The chosen features are applied only after every step has finished.
 * The host orders steps by Position and awaits EvaluateIsAvailable to decide whether to include
 * this one. Activation reads the banner flag from live configuration and reports the screen view.
 * AdjustSettings switches the step into customize mode, where the three toggle commands flip the
 * flags. AfterAllStepsCompleted may show the browser demand dialog and then passes the three flags
 * to the feature enabler.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Models.Initiator;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.LeapOnboarding;
using BrareVan.LorbeRel.ThreatProtection.UI.Views.LeapOnboarding;
using BrareVan.LorbeRel.ThreatProtection.UI.Views.Dialog;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization;
using Microsoft.Extensions.Options;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.LeapOnboarding;

public class LeapOnboardingViewModel : Screen, ILeapOnboardingStep
{
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly IThreatProtectionAvailabilityCheck _availabilityCheck;
    private readonly OnboardingFeatureEnabler _featureEnabler;
    private readonly IThreatProtectionFirefoxDemander _firefoxDemander;
    private readonly IDialogProvider _dialogService;
    private readonly ILogger<LeapOnboardingViewModel> _logger;
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _featureConfig;

    /// <summary>
    /// Set from configuration on every activation, so a change seen by the options monitor shows up
    /// the next time the step activates, not while it is already showing.
    /// </summary>
    private bool _isCrowdStrikeBannerVisible;

    public bool IsCrowdStrikeBannerVisible
    {
        get => _isCrowdStrikeBannerVisible;
        set
        {
            // Equal values return early, so bindings get no change notification when nothing
            // changed.
            if (_isCrowdStrikeBannerVisible == value)
            {
                return;
            }

            _isCrowdStrikeBannerVisible = value;
            NotifyOfPropertyChange(nameof(IsCrowdStrikeBannerVisible));
        }
    }

    /// <summary>
    /// All three features start enabled, so a user who never opens customize mode gets every
    /// feature passed as true to the enabler when the flow ends.
    /// </summary>
    private bool _isAntiMalwareEnabled = true;
    private bool _isAdvancedBrowsingProtectionEnabled = true;
    private bool _isAdAndTrackerBlockerEnabled = true;
    /// <summary>
    /// False until AdjustSettings runs; the setter is private and nothing here sets it back, so
    /// once customized the step stays customized.
    /// </summary>
    private bool _isCustomized;

    /// <summary>
    /// Pack URIs into this assembly's resources; AdjustSettings clears both to null when customize
    /// mode starts.
    /// </summary>
    private string _backgroundLightImageSource =
        "pack://application:,,,/BrareVan.LorbeRel.ThreatProtection.UI;component/Views/LeapOnboarding/Assets/OnboardingThreatProtectionBackground_light.png";

    private string _backgroundDarkImageSource =
        "pack://application:,,,/BrareVan.LorbeRel.ThreatProtection.UI;component/Views/LeapOnboarding/Assets/OnboardingThreatProtectionBackground_dark.png";

    public LeapOnboardingViewModel(
        IThreatProtectionAnalytics analytics,
        IThreatProtectionAvailabilityCheck availabilityCheck,
        ICommandFactory commandFactory,
        OnboardingFeatureEnabler featureEnabler,
        IThreatProtectionFirefoxDemander firefoxDemander,
        IDialogProvider dialogService,
        ILogger<LeapOnboardingViewModel> logger,
        IOptionsMonitor<ThreatProtectionFeatureConfig> featureConfig)
    {
        _analytics = analytics;
        _availabilityCheck = availabilityCheck;
        _featureEnabler = featureEnabler;
        _firefoxDemander = firefoxDemander;
        _dialogService = dialogService;
        _logger = logger;
        _featureConfig = featureConfig;

        // Each command wraps a private handler and is registered under the command property's own
        // name.
        ToggleAntiMalwareCommand = commandFactory.Create(nameof(ToggleAntiMalwareCommand), ToggleAniMalware);
        ToggleAdvancedBrowsingProtectionCommand = commandFactory.Create(nameof(ToggleAdvancedBrowsingProtectionCommand), ToggleAdvancedBrowsingProtection);
        ToggleAdAndTrackerBlockerCommand = commandFactory.Create(nameof(ToggleAdAndTrackerBlockerCommand), ToggleToggleAdAndTrackerBlocker);
        AdjustSettingsCommand = commandFactory.Create(nameof(AdjustSettingsCommand), AdjustSettings);
    }

    /// <summary>
    /// Represents the position of the TP Pro onboarding step in the screens flow.
    /// </summary>
    public int Position => 20;

    /// <summary>
    /// Derived from IsCustomized with no backing field, which is why the IsCustomized setter raises
    /// a change for this name too.
    /// </summary>
    public string AnalyticsScreenName
    {
        get
        {
            return IsCustomized
                ? "onboarding_tp_pro_customize_screen"
                : "onboarding_tp_pro_screen";
        }
    }

    public bool IsCustomized
    {
        get => _isCustomized;
        private set
        {
            if (_isCustomized == value)
            {
                return;
            }

            _isCustomized = value;
            // Without this notification, bound consumers would keep reading the old screen name
            // after the mode flips.
            NotifyOfPropertyChange(nameof(AnalyticsScreenName));
            NotifyOfPropertyChange(nameof(IsCustomized));
        }
    }

    public bool IsAntiMalwareEnabled
    {
        get => _isAntiMalwareEnabled;
        // Only the toggle handlers change this flag; AfterAllStepsCompleted reads it when the flow
        // ends.
        private set
        {
            if (_isAntiMalwareEnabled == value)
            {
                return;
            }

            _isAntiMalwareEnabled = value;
            NotifyOfPropertyChange(nameof(IsAntiMalwareEnabled));
        }
    }

    public bool IsAdvancedBrowsingProtectionEnabled
    {
        get => _isAdvancedBrowsingProtectionEnabled;
        private set
        {
            if (_isAdvancedBrowsingProtectionEnabled == value)
            {
                return;
            }

            _isAdvancedBrowsingProtectionEnabled = value;
            NotifyOfPropertyChange(nameof(IsAdvancedBrowsingProtectionEnabled));
        }
    }

    public bool IsAdAndTrackerBlockerEnabled
    {
        get => _isAdAndTrackerBlockerEnabled;
        private set
        {
            if (_isAdAndTrackerBlockerEnabled == value)
            {
                return;
            }

            _isAdAndTrackerBlockerEnabled = value;
            NotifyOfPropertyChange(nameof(IsAdAndTrackerBlockerEnabled));
        }
    }

    public event EventHandler NavigateNextRequested;

    public string BackgroundLightImageSource
    {
        get => _backgroundLightImageSource;
        private set
        {
            // Ordinal equality treats null as equal to null, so clearing an already null source
            // raises no notification.
            if (string.Equals(_backgroundLightImageSource, value, StringComparison.Ordinal))
            {
                return;
            }

            _backgroundLightImageSource = value;
            NotifyOfPropertyChange(nameof(BackgroundLightImageSource));
        }
    }

    public string BackgroundDarkImageSource
    {
        get => _backgroundDarkImageSource;
        private set
        {
            if (string.Equals(_backgroundDarkImageSource, value, StringComparison.Ordinal))
            {
                return;
            }

            _backgroundDarkImageSource = value;
            NotifyOfPropertyChange(nameof(BackgroundDarkImageSource));
        }
    }

    public IAsyncRelayCommand AdjustSettingsCommand
    {
        get;
    }

    public IAsyncRelayCommand ToggleAntiMalwareCommand
    {
        get;
    }

    public IAsyncRelayCommand ToggleAdvancedBrowsingProtectionCommand
    {
        get;
    }

    public IAsyncRelayCommand ToggleAdAndTrackerBlockerCommand
    {
        get;
    }

    /// <summary>
    /// Passes CancellationToken.None, so the availability check cannot be cancelled through this
    /// step.
    /// </summary>
    public async Task<bool> EvaluateIsAvailable()
    {
        return await _availabilityCheck.IsAvailable(CancellationToken.None);
    }

    public async Task AfterAllStepsCompleted(CancellationToken ct)
    {
        // With every feature off there is nothing to enable, so the method returns before the
        // browser demand dialog can appear.
        if (!IsAntiMalwareEnabled &&
            !IsAdvancedBrowsingProtectionEnabled &&
            !IsAdAndTrackerBlockerEnabled)
        {
            return;
        }

        // Runs before enabling so the dialog and any AgreeWithDemand call come first; the returned
        // bool is not read, so enabling follows whatever the dialog outcome.
        await ExecuteDemanders();

        // The task from Enable is not awaited here; it is handed to SafeIgnore together with the
        // logger.
        _featureEnabler.Enable(
            IsAntiMalwareEnabled,
            IsAdvancedBrowsingProtectionEnabled,
            IsAdAndTrackerBlockerEnabled)
            .SafeIgnore(_logger);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Base activation completes before the banner flag is set and the screen view is reported.
        await base.OnActivateAsync(cancellationToken);
        IsCrowdStrikeBannerVisible = _featureConfig.CurrentValue.ShowCrowdStrikeBanner;

        // The previous screen name is passed as empty; because AnalyticsScreenName follows
        // IsCustomized, a reactivation after AdjustSettings reports the customize screen name.
        _analytics.TabOrScreenShowed(string.Empty, AnalyticsScreenName);
    }

    private Task AdjustSettings(CancellationToken cancellationToken)
    {
        // Uses the default screen name literally, since the click is recorded before IsCustomized
        // turns true.
        _analytics.ButtonClicked(
            "onboarding_tp_pro_screen",
            "adjust_settings");

        IsCustomized = true;

        // Both backgrounds become null, and with no path back to the URIs they stay null for the
        // rest of the step.
        BackgroundDarkImageSource = null;
        BackgroundLightImageSource = null;

        // Records the move from the default screen to the customize screen, matching what
        // AnalyticsScreenName now returns.
        _analytics.TabOrScreenShowed(
            "onboarding_tp_pro_screen",
            "onboarding_tp_pro_customize_screen");

        return Task.CompletedTask;
    }

    private Task ToggleAniMalware(CancellationToken arg)
    {
        // Flipped before reporting so analytics gets the new state: a flag that was true is
        // reported as false.
        IsAntiMalwareEnabled = !IsAntiMalwareEnabled;

        _analytics.SliderClicked(
            "onboarding_tp_pro_customize_screen",
            "anti_malware",
            IsAntiMalwareEnabled);

        return Task.CompletedTask;
    }

    private Task ToggleAdvancedBrowsingProtection(CancellationToken arg)
    {
        // Same order as the other toggles: flip first, then report the resulting value.
        IsAdvancedBrowsingProtectionEnabled = !IsAdvancedBrowsingProtectionEnabled;

        _analytics.SliderClicked(
            "onboarding_tp_pro_customize_screen",
            "advanced_browsing_protection",
            IsAdvancedBrowsingProtectionEnabled);

        return Task.CompletedTask;
    }

    private Task ToggleToggleAdAndTrackerBlocker(CancellationToken arg)
    {
        // A second click restores the original value and reports it again.
        IsAdAndTrackerBlockerEnabled = !IsAdAndTrackerBlockerEnabled;

        _analytics.SliderClicked(
            "onboarding_tp_pro_customize_screen",
            "ad_and_tracker_blocker",
            IsAdAndTrackerBlockerEnabled);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Returns true when no dialog is needed or after Accept or Decline, and false only for Cancel.
    /// </summary>
    private async Task<bool> ExecuteDemanders()
    {
        // The dialog needs a browser-side feature on and a CloseFirefox demand; anti-malware alone
        // never triggers it, because IsBrowserFeatureEnabled ignores that flag.
        if (!IsBrowserFeatureEnabled() || !IsFirefoxDemander())
        {
            return true;
        }

        _analytics.TabOrScreenShowed(
            AnalyticsScreenName,
            "onboarding_tp_pro_firefox_demander");

        var confirmResult = await _dialogService
            .Show<FirefoxDemanderDialogView, FirefoxDemanderDialogViewModel, ConfirmationDialogResult>();
        // Accept is the only outcome that calls AgreeWithDemand; any other result only records
        // which button closed the dialog.
        if (confirmResult == ConfirmationDialogResult.Accept)
        {
            _analytics.ButtonClicked(
                "onboarding_tp_pro_firefox_demander",
                "restart_now");

            await _firefoxDemander.AgreeWithDemand();
        }
        else
        {
            // Decline is recorded as skip, and any other non-Accept result, including Cancel, as
            // close.
            _analytics.ButtonClicked(
                "onboarding_tp_pro_firefox_demander",
                confirmResult == ConfirmationDialogResult.Decline
                    ? "skip"
                    : "close");
        }

        return confirmResult != ConfirmationDialogResult.Cancel;
    }

    private bool IsBrowserFeatureEnabled()
    {
        // Example: anti-malware on with both browser features off gives false, so ExecuteDemanders
        // returns true at once.
        return IsAdvancedBrowsingProtectionEnabled || IsAdAndTrackerBlockerEnabled;
    }

    private bool IsFirefoxDemander()
    {
        // Queried on each call, so the answer reflects the demander's state when the flow ends,
        // not when the step was activated.
        return _firefoxDemander.QueryDemandApplies() == DemandType.CloseFirefox;
    }
}
