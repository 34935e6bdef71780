/*
 * Drives the privacy preferences overlay: two toggles for analytics and advertising consent, plus
 * links to the terms of service and third-party privacy policies. On activation, the toggles are
 * seeded from the stored consent level and an overlay-shown event is reported. When a toggle
 * command runs, ResolveConsent folds both toggles into one consent level, which is written with a
 * timestamp through the consent setter alongside a toggle click event. While advertising is
 * visible, IsAnalyticsEnabled and IsAdvertisingEnabled reverse that mapping, so a stored level
 * reproduces the toggles that produced it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings.Options.Localized;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.DataConsent;
using BrareVan.LorbeRel.Security.UI.Common;
using BrareVan.LorbeRel.Security.UI.DataConsent.Services;
using BrareVan.LorbeRel.Security.UI.DataConsent.State;
using BrareVan.LorbeRel.Security.UI.Models;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;
using Caliburn.Micro;
using DataConsentLevel = BrareVan.LorbeRel.Security.Contracts.DataConsent.DataConsent;

namespace BrareVan.LorbeRel.Security.UI.PrivacyAndTerms.ViewModels;

public sealed class PrivacyPreferencesViewModel : Screen
{
    private readonly IOptionsMonitor<SecuritySettings> _securitySettings;
    private readonly IDataConsentSetter _dataConsentSetter;
    private readonly IConsentReader _consentReader;
    private readonly IBrowser _browser;
    private readonly IBridaLiaUiEvents _uiEvents;
    private bool _isAnalyticsToggled;
    private bool _isAdvertisingToggled;

    public bool IsAnalyticsToggled
    {
        get => _isAnalyticsToggled;
        set
        {
            // Equal values return early, so no change notification fires when activation seeds the
            // same value again.
            if (_isAnalyticsToggled == value)
            {
                return;
            }

            _isAnalyticsToggled = value;
            NotifyOfPropertyChange(nameof(IsAnalyticsToggled));
        }
    }

    public bool IsAdvertisingToggled
    {
        get => _isAdvertisingToggled;
        set
        {
            if (_isAdvertisingToggled == value)
            {
                return;
            }

            _isAdvertisingToggled = value;
            NotifyOfPropertyChange(nameof(IsAdvertisingToggled));
        }
    }

    /// <summary>
    /// Also switches ResolveConsent between the four-level mapping and the two-level one.
    /// </summary>
    public bool AdvertisingVisible => _securitySettings.CurrentValue.BrazeEnabled;

    public IAsyncRelayCommand AnalyticsToggledCommand { get; }

    public IAsyncRelayCommand AdvertisingToggledCommand { get; }
    public IAsyncRelayCommand OpenTermsOfServiceCommand { get; }
    public IAsyncRelayCommand OpenSmartBearPrivacyPolicyCommand { get; }
    public IAsyncRelayCommand OpenBrazePrivacyPolicyCommand { get; }
    public IAsyncRelayCommand OpenMozillaPrivacyPolicyCommand { get; }

    public PrivacyPreferencesViewModel(
        ICommandFactory commandFactory,
        IOptionsMonitor<SecuritySettings> securitySettings,
        IDataConsentSetter dataConsentSetter,
        IConsentReader consentReader,
        IBrowser browser,
        IBridaLiaUiEvents uiEvents)
    {
        _securitySettings = securitySettings;
        _dataConsentSetter = dataConsentSetter;
        _consentReader = consentReader;
        _browser = browser;
        _uiEvents = uiEvents;

        // Each toggle command reads the toggle property when it runs and persists consent from it;
        // the property setter itself only raises notifications.
        AnalyticsToggledCommand = commandFactory.Create(nameof(AnalyticsToggledCommand), OnAnalyticsPreferencesToggled);
        AdvertisingToggledCommand = commandFactory.Create(nameof(AdvertisingToggledCommand), OnAdvertisingPreferencesToggled);
        OpenTermsOfServiceCommand = commandFactory.Create(nameof(OpenTermsOfServiceCommand), OpenTermsOfService);
        OpenSmartBearPrivacyPolicyCommand = commandFactory.Create(nameof(OpenSmartBearPrivacyPolicyCommand), OpenSmartBearPrivacyPolicy);
        OpenBrazePrivacyPolicyCommand = commandFactory.Create(nameof(OpenBrazePrivacyPolicyCommand), OpenBrazePrivacyPolicy);
        OpenMozillaPrivacyPolicyCommand = commandFactory.Create(nameof(OpenMozillaPrivacyPolicyCommand), OpenMozillaPrivacyPolicy);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Runs on every activation, so the toggles restart from the consent level the reader holds
        // at that moment.
        IsAnalyticsToggled = IsAnalyticsEnabled();
        IsAdvertisingToggled = IsAdvertisingEnabled();
        await base.OnActivateAsync(cancellationToken);

        _uiEvents.ItemShown(
            "privacy_and_terms",
            "privacy_preferences",
            UIItemType.Overlay,
            string.Empty);
    }

    private async Task OnAnalyticsPreferencesToggled(CancellationToken cancellationToken)
    {
        // Consent is resolved from both toggles, not just this one, so flipping analytics keeps
        // the current advertising choice in the stored level.
        var preferences = new PrivacyPreferences
        {
            Timestamp = DateTimeOffset.Now,
            Consent = ResolveConsent()
        };

        // Turning on stores consent before reporting the click; turning off reports the click
        // first, then stores the narrower consent. The advertising handler follows the same order.
        if (IsAnalyticsToggled)
        {
            await _dataConsentSetter.Set(preferences, cancellationToken);
            AnalyticsToggled(AnalyticsConsts.True);
        }
        else
        {
            AnalyticsToggled(AnalyticsConsts.False);
            await _dataConsentSetter.Set(preferences, cancellationToken);
        }
    }

    private async Task OnAdvertisingPreferencesToggled(CancellationToken cancellationToken)
    {
        var preferences = new PrivacyPreferences
        {
            Timestamp = DateTimeOffset.Now,
            Consent = ResolveConsent()
        };

        if (IsAdvertisingToggled)
        {
            await _dataConsentSetter.Set(preferences, cancellationToken);
            AdvertisingToggled(AnalyticsConsts.True);
        }
        else
        {
            AdvertisingToggled(AnalyticsConsts.False);
            await _dataConsentSetter.Set(preferences, cancellationToken);
        }
    }

    private Task OpenTermsOfService(CancellationToken cancellationToken)
        => OpenLink("terms_of_service", _securitySettings.CurrentValue.LorbeRelTermsOfServiceUrlLocalized.GetCurrent());

    private Task OpenSmartBearPrivacyPolicy(CancellationToken cancellationToken)
        => OpenLink("smartbear_privacy_policy", _securitySettings.CurrentValue.SmartBearPrivacyUrl);

    private Task OpenBrazePrivacyPolicy(CancellationToken cancellationToken)
        => OpenLink("braze_privacy_policy", _securitySettings.CurrentValue.BrazePrivacyUrl);

    private Task OpenMozillaPrivacyPolicy(CancellationToken cancellationToken)
        => OpenLink("mozila_privacy_policy", _securitySettings.CurrentValue.MozillaPrivacyUrl);

    /// <summary>
    /// Shared by the four link commands. It reports the click under privacy_preferences with the
    /// given item name before opening the URL.
    /// </summary>
    private async Task OpenLink(string uiEventItemName, string url)
    {
        _uiEvents.ItemClicked(
            "privacy_preferences",
            uiEventItemName,
            UIItemType.Button,
            string.Empty);
        // A null, empty or whitespace URL is skipped without logging, though the click has already
        // been reported.
        if (!string.IsNullOrWhiteSpace(url))
        {
            await _browser.Open(url);
        }
    }

    /// <summary>
    /// Example with AdvertisingVisible true: analytics on and advertising off gives OnlyAnalytics,
    /// and analytics off with advertising on gives OnlyDiagnostics. With AdvertisingVisible false,
    /// only the analytics toggle counts: on gives SelectAll, off gives NecessityOnly.
    /// </summary>
    private DataConsentLevel ResolveConsent()
        => AdvertisingVisible
            ? (IsAnalyticsToggled, IsAdvertisingToggled) switch
            {
                (true, true) => DataConsentLevel.SelectAll,
                (true, false) => DataConsentLevel.OnlyAnalytics,
                (false, true) => DataConsentLevel.OnlyDiagnostics,
                _ => DataConsentLevel.NecessityOnly
            }
            : IsAnalyticsToggled ? DataConsentLevel.SelectAll : DataConsentLevel.NecessityOnly;

    /// <summary>
    /// Reports the analytics toggle's new value as the click event's value string.
    /// </summary>
    private void AnalyticsToggled(string value)
    {
        _uiEvents.ItemClicked(
            "privacy_preferences",
            "analytics",
            UIItemType.Toggle,
            value);
    }

    private void AdvertisingToggled(string value)
    {
        _uiEvents.ItemClicked(
            "privacy_preferences",
            "advertising",
            UIItemType.Toggle,
            value);
    }

    /// <summary>
    /// Inverse of ResolveConsent for the analytics toggle: SelectAll and OnlyAnalytics turn it on,
    /// and every other level leaves it off.
    /// </summary>
    private bool IsAnalyticsEnabled()
    {
        return _consentReader.Consent switch
        {
            DataConsentLevel.SelectAll or DataConsentLevel.OnlyAnalytics => true,
            _ => false
        };
    }

    /// <summary>
    /// SelectAll and OnlyDiagnostics turn the advertising toggle on. A SelectAll stored while
    /// AdvertisingVisible was false therefore shows advertising as on.
    /// </summary>
    private bool IsAdvertisingEnabled()
    {
        return _consentReader.Consent switch
        {
            DataConsentLevel.SelectAll or DataConsentLevel.OnlyDiagnostics => true,
            _ => false
        };
    }
}
