/*
 * Drives the walkthrough card that offers the cookie banner hider. IsFeatureEnabled decides
 * whether the card is offered: both config flags must be true and the stored
 * "CookieBannerHiderFeatureDisclaimerEnabled" value must read true. Every button and Dismiss write
 * that stored value to false so the card is not offered again. The primary button also enables the
 * feature in user settings, asks the state machine to start the cookie banner hider action, and
 * shows a toast only when that change reports success. Each click logs an analytics event under
 * "tp_cookie_hider_walkthrough".
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.UI.Localization.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.FeatureDisclaimer;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Notifications;
using BrareVan.LorbeRel.ThreatProtection.UI.Services;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdvancedBrowsingProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Notifications;
using BrareVan.UI.Aurora.Controls.Notifications;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.FeatureDisclaimer;

public sealed class CookieBannerHiderFeatureDisclaimerViewModel : IFeatureDisclaimer
{
    /// <summary>
    /// Exposed through Order; the enhanced scam alert card uses 20.
    /// </summary>
    private const int WalkthroughOrder = 10;

    private readonly IThreatProtectionStateMachine _stateMachine;
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly INotificationManager _notificationManager;
    private readonly ISettings _settings;
    private readonly IThreatProtectionUserSettingsManager _userSettingsManager;
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _threatProtectionFeatureConfig;

    public CookieBannerHiderFeatureDisclaimerViewModel(
        IThreatProtectionAnalytics analytics,
        IThreatProtectionStateMachine stateMachine,
        INotificationManager notificationManager,
        ISettings settings,
        IThreatProtectionUserSettingsManager userSettingsManager,
        IOptionsMonitor<ThreatProtectionFeatureConfig> threatProtectionFeatureConfig)
    {
        _stateMachine = stateMachine;
        _analytics = analytics;
        _notificationManager = notificationManager;
        // Settings are scoped to the "threatProtectionSettingsDb" store with the default prefix;
        // the enhanced scam alert card opens the same store, so their key names must stay
        // distinct.
        _settings = settings.Create((SettingsKey)"threatProtectionSettingsDb", default(SettingsPrefix));
        _userSettingsManager = userSettingsManager;
        _threatProtectionFeatureConfig = threatProtectionFeatureConfig;
        IsHeaderVisible = true;
        // Both buttons are built once and visible from the start, unlike the scam alert card,
        // whose buttons depend on user settings.
        PrimaryButton = new FeatureDisclaimerButton
        {
            Text = TranslationKeys.ThreatProtectionFeatureDisclaimerTurnOnButton,
            IsVisible = true,
        };
        SecondaryButton = new FeatureDisclaimerButton
        {
            Text = TranslationKeys.ThreatProtectionFeatureDisclaimerSkipButton,
            IsVisible = true
        };
    }

    public bool IsHeaderVisible { get; }
    public Enum TitleText => ThreatProtectionTranslationKeys.ThreatProtectionFeatureDisclaimerCookieBannerHiderTitle;
    public Enum DescriptionText => ThreatProtectionTranslationKeys.ThreatProtectionFeatureDisclaimerCookieBannerHiderDescription;
    public static Enum AlertDescriptionText => ThreatProtectionTranslationKeys.ThreatProtectionFeatureDisclaimerCookieBannerHiderAlertDescription;
    public FeatureDisclaimerButton PrimaryButton { get; }
    public FeatureDisclaimerButton SecondaryButton { get; }

    /// <summary>
    /// A new alt text is built on each read, formatted as "{0}. {1}" from the title and the
    /// description keys.
    /// </summary>
    public FeatureDisclaimerAltText AltText => new()
    {
        Format = "{0}. {1}",
        TranslationKeys = [TitleText, DescriptionText]
    };

    /// <summary>
    /// Always closeable, which routes the close action through CloseButtonClick.
    /// </summary>
    public bool IsCloseable => true;

    public int Order => WalkthroughOrder;

    public async Task PrimaryButtonClick(CancellationToken ct)
    {
        _analytics.ButtonClicked(
            "tp_cookie_hider_walkthrough",
            "turn_on");
        // The card is switched off before anything else, so even if enabling the feature or the
        // state change fails, it will not be offered again.
        await TurnOffCookieBannerHiderFeatureDisclaimerPopup().ConfigureAwait(false);
        await _userSettingsManager.SetCookieBannerHiderEnabled(true).ConfigureAwait(false);
        // The toast depends only on the boolean the state machine returns; a false result leaves
        // the user setting enabled but shows nothing.
        if (await _stateMachine
            .ExecuteStateChange(
                new CookieBannerHiderAction(),
                ExecuteAction.Start,
                ThreatProtectionFeatureTrigger.CookieBannerHider))
        {
            await ShowToastNotification();
        }
    }

    public async Task SecondaryButtonClick(CancellationToken ct)
    {
        _analytics.ButtonClicked("tp_cookie_hider_walkthrough", "skip");

        await TurnOffCookieBannerHiderFeatureDisclaimerPopup().ConfigureAwait(false);
    }

    /// <summary>
    /// Same outcome as Skip apart from the analytics item name: the card is turned off without
    /// enabling the feature.
    /// </summary>
    public async Task CloseButtonClick(CancellationToken ct)
    {
        _analytics.ButtonClicked(
            "tp_cookie_hider_walkthrough", "close_dialog");
        await TurnOffCookieBannerHiderFeatureDisclaimerPopup().ConfigureAwait(false);
    }

    /// <summary>
    /// Only records the screen view with an empty tab name; it changes no state.
    /// </summary>
    public Task ShowFeature(CancellationToken ct)
    {
        _analytics.TabOrScreenShowed(string.Empty, "tp_cookie_hider_walkthrough");
        return Task.CompletedTask;
    }

    /// <summary>
    /// Dismiss logs nothing, unlike the button handlers, but still turns the card off.
    /// </summary>
    public Task Dismiss(CancellationToken ct)
    {
        return TurnOffCookieBannerHiderFeatureDisclaimerPopup();
    }

    private Task TurnOffCookieBannerHiderFeatureDisclaimerPopup()
    {
        return _settings.Write(
            "CookieBannerHiderFeatureDisclaimerEnabled",
            false);
    }

    private async Task ShowToastNotification()
    {
        // The toast uses localized title and content strings and a 10-second grace period.
        var message = new ThreatProtectionFeaturePopupNotificationMessage
        {
            Content = new ToastNotificationViewModel
            {
                Heading = ThreatProtectionTranslationKeys.ThreatProtectionFeatureDisclaimerCookieBannerHiderNotificationTitle.GetEnumValue(),
                SubHeading = ThreatProtectionTranslationKeys.ThreatProtectionFeatureDisclaimerCookieBannerHiderNotificationContent.GetEnumValue(),
            },
            GracePeriod = TimeSpan.FromSeconds(10),
        };
        await _notificationManager.Show(message);
    }

    public async Task<bool> IsFeatureEnabled()
    {
        // The property pattern is false when CurrentValue is null or either flag is false, and the
        // settings store is read only when both flags are true.
        var isEnabled = _threatProtectionFeatureConfig.CurrentValue is
        {
            CookieBannerHiderFeatureDisclaimerEnabled: true,
            IsCookieBannerHiderEnabled: true,
        };
        if (isEnabled)
        {
            // The stored value has the last word; after any button click or Dismiss it reads false
            // and the card stays hidden.
            isEnabled = await _settings
                .Get<bool>("CookieBannerHiderFeatureDisclaimerEnabled")
                .ConfigureAwait(false);
        }
        return isEnabled;
    }
}
