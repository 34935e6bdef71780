/*
 * Drives the walkthrough card for the enhanced scam alert, adapting to whether scam and fraud
 * alerts are already on in user settings. When they are on, the description and primary button
 * acknowledge that, and clicking only hides the card. When they are off, clicking enables the
 * setting, starts the scam and fraud alert action through the state machine, and shows a toast if
 * that succeeds. IsFeatureEnabled requires both config flags, a valid subscription, and a stored
 * "NewEnhancedScamAlertFeatureDisclaimerEnabled" value that is true or has never been written.
 * Close, Dismiss and the primary click write that value to false.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.UI.Localization.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.FeatureDisclaimer;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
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

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.FeatureDisclaimer;

public sealed class EnhancedScamAlertFeatureDisclaimerViewModel : IFeatureDisclaimer
{
    private const int WalkthroughOrder = 20;

    private readonly IThreatProtectionStateMachine _stateMachine;
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly INotificationManager _notificationManager;
    private readonly ISettings _settings;
    private readonly IThreatProtectionUserSettingsManager _userSettingsManager;
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _threatProtectionFeatureConfig;
    private readonly IThreatProtectionAvailabilityCheck _availabilityCheck;

    public EnhancedScamAlertFeatureDisclaimerViewModel(
        IThreatProtectionAnalytics analytics,
        IThreatProtectionStateMachine stateMachine,
        INotificationManager notificationManager,
        ISettings settings,
        IThreatProtectionUserSettingsManager userSettingsManager,
        IOptionsMonitor<ThreatProtectionFeatureConfig> threatProtectionFeatureConfig,
        IThreatProtectionAvailabilityCheck availabilityCheck)
    {
        _stateMachine = stateMachine;
        _analytics = analytics;
        _notificationManager = notificationManager;
        _settings = settings.Create((SettingsKey)"threatProtectionSettingsDb", default(SettingsPrefix));
        _userSettingsManager = userSettingsManager;
        _threatProtectionFeatureConfig = threatProtectionFeatureConfig;
        _availabilityCheck = availabilityCheck;
        IsHeaderVisible = true;
        // The secondary button is left with default values and nothing else configures it; its
        // click handler does nothing.
        SecondaryButton = new FeatureDisclaimerButton();
    }

    /// <summary>
    /// Read live from the user settings manager on every access, so every member that depends on it
    /// follows the current setting.
    /// </summary>
    private bool IsScamAlertOn => _userSettingsManager.ScamAndFraudAlertEnabled;
    public bool IsHeaderVisible { get; }
    public Enum TitleText => ThreatProtectionTranslationKeys.ThreatProtectionFeatureDisclaimerEnhancedScamAlertTitle;

    /// <summary>
    /// Re-evaluated on each read, so the description switches between the on and off wording as the
    /// setting changes.
    /// </summary>
    public Enum DescriptionText => IsScamAlertOn
        ? ThreatProtectionTranslationKeys.ThreatProtectionFeatureDisclaimerEnhancedScamAlertScamAlertOnDescription
        : ThreatProtectionTranslationKeys.ThreatProtectionFeatureDisclaimerEnhancedScamAlertScamAlertOffDescription;

    public Enum AlertDescriptionText => ThreatProtectionTranslationKeys.ThreatProtectionFeatureDisclaimerEnhancedScamAlertAlertDescription;

    /// <summary>
    /// Built lazily and cached in _primaryButton, so its label reflects the setting at first
    /// access. PrimaryButtonClick re-reads the setting when clicked, so the branch taken follows
    /// the current value, not the cached label.
    /// </summary>
    public FeatureDisclaimerButton PrimaryButton => _primaryButton ??= new FeatureDisclaimerButton
    {
        Text = IsScamAlertOn ?
            ThreatProtectionTranslationKeys.ThreatProtectionFeatureDisclaimerEnhancedScamAlertGotItButtonText :
            ThreatProtectionTranslationKeys.ThreatProtectionFeatureDisclaimerEnhancedScamAlertTurnOnButtonText,
        IsVisible = true,
    };

    private FeatureDisclaimerButton _primaryButton;

    public FeatureDisclaimerButton SecondaryButton { get; }

    /// <summary>
    /// Four parts joined as title, window alt text, description and alert description, for example
    /// "Title, Window. Description. Alert."; the description part follows the live setting.
    /// </summary>
    public FeatureDisclaimerAltText AltText => new()
    {
        Format = "{0}, {1}. {2}. {3}.",
        TranslationKeys =
        [
            TitleText,
            ThreatProtectionTranslationKeys.WindowAltText,
            DescriptionText,
            AlertDescriptionText,
        ],
    };

    public bool IsCloseable => true;

    public int Order => WalkthroughOrder;

    public async Task PrimaryButtonClick(CancellationToken ct)
    {
        if (IsScamAlertOn)
        {
            // The setting is already on, so only the card is switched off and no feature state
            // changes.
            await ExecuteGotIt();
        }
        else
        {
            await ExecuteTurnOn();
        }
    }

    private async Task ExecuteGotIt()
    {
        _analytics.ButtonClicked(
            "tp_walkthrough_4",
            "got_it");
        await TurnOffFeatureDisclaimerPopup().ConfigureAwait(false);
    }

    /// <summary>
    /// The card is turned off first, then the user setting is enabled, then the state machine runs.
    /// A failed state change still leaves the card hidden and the setting on, and only a true
    /// result shows the toast.
    /// </summary>
    private async Task ExecuteTurnOn()
    {
        _analytics.ButtonClicked(
            "tp_walkthrough_4",
            "turn_on");
        await TurnOffFeatureDisclaimerPopup().ConfigureAwait(false);
        await _userSettingsManager
            .SetScamAndFraudAlertEnabled(true)
            .ConfigureAwait(false);
        if (await _stateMachine
            .ExecuteStateChange(
                new ScamAndFraudAlertAction(),
                ExecuteAction.Start,
                ThreatProtectionFeatureTrigger.ScamAndFraudAlert)
            .ConfigureAwait(false))
        {
            await ShowToastNotification().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Writes no setting, so a secondary click leaves the card eligible to appear again.
    /// </summary>
    public Task SecondaryButtonClick(CancellationToken ct)
    {
        return Task.CompletedTask;
    }

    public async Task CloseButtonClick(CancellationToken ct)
    {
        _analytics.ButtonClicked("tp_walkthrough_4", "close");
        await TurnOffFeatureDisclaimerPopup().ConfigureAwait(false);
    }

    public Task ShowFeature(CancellationToken ct)
    {
        _analytics.TabOrScreenShowed(string.Empty, "tp_walkthrough_4");
        return Task.CompletedTask;
    }

    public Task Dismiss(CancellationToken ct)
    {
        return TurnOffFeatureDisclaimerPopup();
    }

    /// <summary>
    /// Checks run in three stages, each reached only if the previous one passed. First come the
    /// config flags, which are false when CurrentValue is null. Next is the subscription check.
    /// Last is the stored value, where a never-written key reads as null and counts as true. For
    /// example, flags on with a valid subscription on first run gives null, then true, so the card
    /// shows; after a close the stored false hides it.
    /// </summary>
    public async Task<bool> IsFeatureEnabled()
    {
        var result = (_threatProtectionFeatureConfig.CurrentValue is
        {
            EnhancedScamAlertFeatureDisclaimerEnabled: true, IsScamDetectionEnabled: true
        });
        if (result)
        {
            result = await _availabilityCheck.HasValidSubscription().ConfigureAwait(false);
        }
        return result &&
            (await _settings.Get<bool?>("NewEnhancedScamAlertFeatureDisclaimerEnabled").ConfigureAwait(false)
            ?? true);
    }

    private Task TurnOffFeatureDisclaimerPopup()
    {
        // The stored key differs from the one the cookie banner hider card uses, though both live
        // in the same store.
        return _settings.Write("NewEnhancedScamAlertFeatureDisclaimerEnabled", false);
    }

    /// <summary>
    /// Same toast shape as the cookie banner hider card: localized heading and subheading with a
    /// 10-second grace period.
    /// </summary>
    private async Task ShowToastNotification()
    {
        var message = new ThreatProtectionFeaturePopupNotificationMessage
        {
            Content = new ToastNotificationViewModel
            {
                Heading = ThreatProtectionTranslationKeys.ThreatProtectionFeatureDisclaimerEnhancedScamAlertNotificationTitle.GetEnumValue(),
                SubHeading = ThreatProtectionTranslationKeys.ThreatProtectionFeatureDisclaimerEnhancedScamAlertNotificationContent.GetEnumValue(),
            },
            GracePeriod = TimeSpan.FromSeconds(10),
        };
        await _notificationManager.Show(message).ConfigureAwait(false);
    }
}
