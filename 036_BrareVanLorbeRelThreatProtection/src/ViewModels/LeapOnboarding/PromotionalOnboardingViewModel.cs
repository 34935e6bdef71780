/*
 * Drives an onboarding step that offers three protection features, all enabled by default. Its
 * background images are chosen by UI language and theme. The host orders steps by Position and
 * asks EvaluateIsAvailable whether to include this one. Activation reads the banner flag from live
 * configuration and logs the screen view. AdjustSettings enters customize mode, clears the
 * backgrounds and lets the three toggle commands flip features. Once every step is done,
 * AfterAllStepsCompleted may ask the user about the browser demand and then hands the chosen flags
 * to the feature enabler.
 */
using System;
using System.Collections.Generic;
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

public class PromotionalOnboardingViewModel : Screen, ILeapOnboardingStep
{
    /// <summary>
    /// Base pack URI for this assembly's promotional assets; BuildBackgroundImageSource appends the
    /// file name directly, so the trailing slash is required.
    /// </summary>
    private const string BackgroundAssetsBaseUri =
        "pack://application:,,,/BrareVan.LorbeRel.ThreatProtection.UI;component/Views/LeapOnboarding/Assets/PromotionalOnboarding/";

    /// <summary>
    /// Languages that get the Short background; the comparer ignores case, so "ES" matches as well,
    /// and any language not listed gets Tall.
    /// </summary>
    private static readonly HashSet<string> ShortBackgroundLanguages =
        new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "es", "fr", "pl", "sv" };

    private readonly IThreatProtectionAnalytics _analytics;
    private readonly IThreatProtectionAvailabilityCheck _availabilityCheck;
    private readonly OnboardingFeatureEnabler _featureEnabler;
    private readonly IThreatProtectionFirefoxDemander _firefoxDemander;
    private readonly IDialogProvider _dialogService;
    private readonly ILogger<PromotionalOnboardingViewModel> _logger;
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _featureConfig;

    /// <summary>
    /// Refreshed from configuration on each activation, so a configuration change appears the next
    /// time the step activates.
    /// </summary>
    private bool _isCrowdStrikeBannerVisible;

    public bool IsCrowdStrikeBannerVisible
    {
        get => _isCrowdStrikeBannerVisible;
        set
        {
            // Unchanged values return early so bindings see no spurious notifications.
            if (_isCrowdStrikeBannerVisible == value)
            {
                return;
            }

            _isCrowdStrikeBannerVisible = value;
            NotifyOfPropertyChange(nameof(IsCrowdStrikeBannerVisible));
        }
    }

    /// <summary>
    /// Every feature starts on; a user who never customizes ends the flow with all three passed as
    /// true to the enabler.
    /// </summary>
    private bool _isAntiMalwareEnabled = true;
    private bool _isAdvancedBrowsingProtectionEnabled = true;
    private bool _isAdAndTrackerBlockerEnabled = true;
    /// <summary>
    /// Turns true only in AdjustSettings and is never reset, since the setter is private.
    /// </summary>
    private bool _isCustomized;

    /// <summary>
    /// Resolved once per instance at construction from AppCultureProvider.Culture, so a later
    /// culture change does not alter these paths.
    /// </summary>
    private string _backgroundLightImageSource = BuildBackgroundImageSource("light");
    private string _backgroundDarkImageSource = BuildBackgroundImageSource("dark");

    public PromotionalOnboardingViewModel(
        IThreatProtectionAnalytics analytics,
        IThreatProtectionAvailabilityCheck availabilityCheck,
        ICommandFactory commandFactory,
        OnboardingFeatureEnabler featureEnabler,
        IThreatProtectionFirefoxDemander firefoxDemander,
        IDialogProvider dialogService,
        ILogger<PromotionalOnboardingViewModel> logger,
        IOptionsMonitor<ThreatProtectionFeatureConfig> featureConfig)
    {
        _analytics = analytics;
        _availabilityCheck = availabilityCheck;
        _featureEnabler = featureEnabler;
        _firefoxDemander = firefoxDemander;
        _dialogService = dialogService;
        _logger = logger;
        _featureConfig = featureConfig;

        // Each command runs a private handler and is registered under the command property's own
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
    /// Has no backing field; it follows IsCustomized, which is why that setter notifies for this
    /// name as well.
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
            // Without this notification, bindings to the screen name would keep the value from
            // before customize mode.
            NotifyOfPropertyChange(nameof(AnalyticsScreenName));
            NotifyOfPropertyChange(nameof(IsCustomized));
        }
    }

    public bool IsAntiMalwareEnabled
    {
        get => _isAntiMalwareEnabled;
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
            // Ordinal equality counts null as equal to null, so repeated clearing raises no
            // further notifications.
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

    /// <summary>
    /// Example: theme "dark" with language "sv" gives
    /// ...PromotionalOnboardingBG_Protect_Short_dark.png, while "de" gives the Tall file.
    /// </summary>
    private static string BuildBackgroundImageSource(string theme)
    {
        var culture = AppCultureProvider.Culture;
        // A null culture gives a null language, and the null check then selects Tall.
        var language = culture?.TwoLetterISOLanguageName;
        var suffix = language != null && ShortBackgroundLanguages.Contains(language)
            ? "Short"
            : "Tall";

        return $"{PromotionalOnboardingViewModel.BackgroundAssetsBaseUri}PromotionalOnboardingBG_Protect_{suffix}_{theme}.png";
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

    public async Task<bool> EvaluateIsAvailable()
    {
        // CancellationToken.None means the availability check cannot be cancelled from this step.
        return await _availabilityCheck.IsAvailable(CancellationToken.None);
    }

    public async Task AfterAllStepsCompleted(CancellationToken ct)
    {
        // If the user switched every feature off, nothing is enabled and the browser demand dialog
        // is never shown.
        if (!IsAntiMalwareEnabled &&
            !IsAdvancedBrowsingProtectionEnabled &&
            !IsAdAndTrackerBlockerEnabled)
        {
            return;
        }

        // The dialog and any AgreeWithDemand call happen before enabling; the returned bool is not
        // read, so enabling proceeds for every dialog outcome.
        await ExecuteDemanders();

        // Enable's task is not awaited here; it is passed to SafeIgnore along with the logger.
        _featureEnabler.Enable(
            IsAntiMalwareEnabled,
            IsAdvancedBrowsingProtectionEnabled,
            IsAdAndTrackerBlockerEnabled)
            .SafeIgnore(_logger);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The base activation finishes before the banner flag is read and the view is reported.
        await base.OnActivateAsync(cancellationToken);
        IsCrowdStrikeBannerVisible = _featureConfig.CurrentValue.ShowCrowdStrikeBanner;

        // An empty previous-screen value is sent; after AdjustSettings, a reactivation reports the
        // customize screen name.
        _analytics.TabOrScreenShowed(string.Empty, AnalyticsScreenName);
    }

    private Task AdjustSettings(CancellationToken cancellationToken)
    {
        // The default screen name is used literally because IsCustomized is still false when the
        // click is recorded.
        _analytics.ButtonClicked(
            "onboarding_tp_pro_screen",
            "adjust_settings");

        IsCustomized = true;

        // Nulling both sources removes the background paths for the rest of the step's life.
        BackgroundDarkImageSource = null;
        BackgroundLightImageSource = null;

        // Reports the switch from the default screen to the customize screen.
        _analytics.TabOrScreenShowed(
            "onboarding_tp_pro_screen",
            "onboarding_tp_pro_customize_screen");

        return Task.CompletedTask;
    }

    private Task ToggleAniMalware(CancellationToken arg)
    {
        // The flag flips first so SliderClicked gets the new value, e.g. true becomes false and
        // false is reported.
        IsAntiMalwareEnabled = !IsAntiMalwareEnabled;

        _analytics.SliderClicked(
            "onboarding_tp_pro_customize_screen",
            "anti_malware",
            IsAntiMalwareEnabled);

        return Task.CompletedTask;
    }

    private Task ToggleAdvancedBrowsingProtection(CancellationToken arg)
    {
        // Flip, then report the resulting state, like the other toggles.
        IsAdvancedBrowsingProtectionEnabled = !IsAdvancedBrowsingProtectionEnabled;

        _analytics.SliderClicked(
            "onboarding_tp_pro_customize_screen",
            "advanced_browsing_protection",
            IsAdvancedBrowsingProtectionEnabled);

        return Task.CompletedTask;
    }

    private Task ToggleToggleAdAndTrackerBlocker(CancellationToken arg)
    {
        // Two clicks return the flag to its original value, each reported separately.
        IsAdAndTrackerBlockerEnabled = !IsAdAndTrackerBlockerEnabled;

        _analytics.SliderClicked(
            "onboarding_tp_pro_customize_screen",
            "ad_and_tracker_blocker",
            IsAdAndTrackerBlockerEnabled);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Returns false only when the dialog ends with Cancel; skipping the dialog, Accept and Decline
    /// all give true.
    /// </summary>
    private async Task<bool> ExecuteDemanders()
    {
        // The dialog requires a browser-side feature on and a CloseFirefox demand; anti-malware
        // alone never triggers it.
        if (!IsBrowserFeatureEnabled() || !IsFirefoxDemander())
        {
            return true;
        }

        _analytics.TabOrScreenShowed(
            AnalyticsScreenName,
            "onboarding_tp_pro_firefox_demander");

        var confirmResult = await _dialogService
            .Show<FirefoxDemanderDialogView, FirefoxDemanderDialogViewModel, ConfirmationDialogResult>();
        // Only Accept calls AgreeWithDemand; the other outcomes just record which button was used.
        if (confirmResult == ConfirmationDialogResult.Accept)
        {
            _analytics.ButtonClicked(
                "onboarding_tp_pro_firefox_demander",
                "restart_now");

            await _firefoxDemander.AgreeWithDemand();
        }
        else
        {
            // Decline is logged as skip, and every other non-Accept result, including Cancel, as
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
        // Anti-malware is not considered; with only it on, this returns false.
        return IsAdvancedBrowsingProtectionEnabled || IsAdAndTrackerBlockerEnabled;
    }

    private bool IsFirefoxDemander()
    {
        // Evaluated at call time, so the demand reflects the state when the flow completes.
        return _firefoxDemander.QueryDemandApplies() == DemandType.CloseFirefox;
    }
}
