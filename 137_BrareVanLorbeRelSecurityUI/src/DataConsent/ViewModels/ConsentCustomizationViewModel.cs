/*
 * Backs the consent customization page. It holds two toggles, analytics and advertising, which the
 * parent screen reads when preferences are confirmed. It also exposes four commands that open the
 * privacy-policy and terms URLs taken from the current security settings. Each toggle change is
 * reported as a UI click event with a true or false detail. On first initialization the
 * advertising toggle is preset from the user's country, and every activation reports the page as
 * shown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings.Options.Localized;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Security.UI.Common;
using BrareVan.LorbeRel.Security.UI.DataConsent.Services;
using BrareVan.LorbeRel.Security.UI.Models;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.Security.UI.DataConsent.ViewModels;

internal class ConsentCustomizationViewModel : Screen
{
    private readonly ILogger<ConsentCustomizationViewModel> _logger;
    private readonly IOptionsMonitor<SecuritySettings> _settings;
    private readonly IUserLocationProvider _locationProvider;
    private readonly IBridaLiaUiEvents _events;
    private readonly IBrowser _browser;

    /// <summary>
    /// Analytics starts on and advertising starts off; only advertising gets a location-based
    /// default, in SetDefaultAdvertisingValue.
    /// </summary>
    private bool _analyticsEnabled = true;
    private bool _advertisingEnabled;

    public bool AnalyticsEnabled
    {
        get => _analyticsEnabled;
        set
        {
            // The equal-value guard stops repeated assignments from sending duplicate click events
            // and property notifications.
            if (_analyticsEnabled == value)
            {
                return;
            }

            _analyticsEnabled = value;
            OnAnalyticsEnabledChanged();
            NotifyOfPropertyChange();
        }
    }

    public bool AdvertisingEnabled
    {
        get => _advertisingEnabled;
        set
        {
            if (_advertisingEnabled == value)
            {
                return;
            }

            _advertisingEnabled = value;
            OnAdvertisingEnabledChanged();
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Each command property is assigned once in the constructor; the setter skips notification if
    /// the same instance is assigned again.
    /// </summary>
    public IAsyncRelayCommand OpenSmartBearPrivacyPolicy
    {
        get;
        private set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange();
        }
    }

    public IAsyncRelayCommand OpenBrazePrivacyPolicy
    {
        get;
        private set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange();
        }
    }

    public IAsyncRelayCommand OpenMozillaPrivacyPolicy
    {
        get;
        private set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange();
        }
    }

    public IAsyncRelayCommand OpenTermsOfService
    {
        get;
        private set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Read from CurrentValue on every get, so it reflects the settings at read time; this class
    /// raises no change notification for it.
    /// </summary>
    public bool AdvertisingVisible => _settings.CurrentValue.BrazeEnabled;

    public ConsentCustomizationViewModel(
        ILogger<ConsentCustomizationViewModel> logger,
        IOptionsMonitor<SecuritySettings> settings,
        IUserLocationProvider locationProvider,
        ICommandFactory commandFactory,
        IBridaLiaUiEvents events,
        IBrowser browser)
    {
        _logger = logger;
        _settings = settings;
        _locationProvider = locationProvider;
        _events = events;
        _browser = browser;

        // Each command wraps one of the private URL-opening methods below, and the factory
        // receives the property name along with it.
        OpenSmartBearPrivacyPolicy = commandFactory.Create(nameof(OpenSmartBearPrivacyPolicy), OpenSmartBearPrivacyPolicyUrl);
        OpenBrazePrivacyPolicy = commandFactory.Create(nameof(OpenBrazePrivacyPolicy), OpenBrazePrivacyPolicyUrl);
        OpenMozillaPrivacyPolicy = commandFactory.Create(nameof(OpenMozillaPrivacyPolicy), OpenMozillaPrivacyPolicyUrl);
        OpenTermsOfService = commandFactory.Create(nameof(OpenTermsOfService), OpenTermsOfServiceUrl);
    }

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        await base.OnInitializeAsync(cancellationToken);
        // This runs only during initialization, not on each activation, so a value the user has
        // toggled survives deactivation and later reactivation.
        await SetDefaultAdvertisingValue();
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        // Sent on every activation, including returns to this page after the information page has
        // been shown.
        _events.ItemShown(
            AnalyticsConsts.PrivacyOverview,
            AnalyticsConsts.PrivacySettings,
            UIItemType.Page,
            string.Empty);
    }

    public void OnAnalyticsEnabledChanged()
    {
        _events.ItemClicked(AnalyticsConsts.PrivacySettings,
                            AnalyticsConsts.Analytics,
                            UIItemType.TextToggle,
                            AnalyticsEnabled ? AnalyticsConsts.True : AnalyticsConsts.False);
    }

    public void OnAdvertisingEnabledChanged()
    {
        _events.ItemClicked(AnalyticsConsts.PrivacySettings,
                            AnalyticsConsts.Advertising,
                            UIItemType.TextToggle,
                            AdvertisingEnabled ? AnalyticsConsts.True : AnalyticsConsts.False);
    }

    private Task OpenTermsOfServiceUrl(CancellationToken token)
    {
        // The terms URL is a localized setting resolved with GetCurrent, whereas the three privacy
        // URLs below are read as plain settings values; every URL is read when the command runs.
        var termsOfServiceUrl = _settings.CurrentValue.LorbeRelTermsOfServiceUrlLocalized.GetCurrent();
        return _browser.Open(termsOfServiceUrl);
    }

    private Task OpenSmartBearPrivacyPolicyUrl(CancellationToken token)
    {
        var smartBearPrivacyPolicyUrl = _settings.CurrentValue.SmartBearPrivacyUrl;
        return _browser.Open(smartBearPrivacyPolicyUrl);
    }

    private Task OpenBrazePrivacyPolicyUrl(CancellationToken token)
    {
        var brazePrivacyPolicyUrl = _settings.CurrentValue.BrazePrivacyUrl;
        return _browser.Open(brazePrivacyPolicyUrl);
    }

    private Task OpenMozillaPrivacyPolicyUrl(CancellationToken token)
    {
        var mozillaPrivacyPolicyUrl = _settings.CurrentValue.MozillaPrivacyUrl;
        return _browser.Open(mozillaPrivacyPolicyUrl);
    }

    private async Task SetDefaultAdvertisingValue()
    {
        try
        {
            var userLocation = await _locationProvider.GetCurrentUserCountryCode();
            // If the returned code is in UsRegulationDataConsentCountries, advertising becomes
            // true; otherwise it becomes false. Assigning through the property means a change from
            // the default runs OnAdvertisingEnabledChanged and the notification, just as a user
            // toggle does.
            AdvertisingEnabled = _settings.CurrentValue.UsRegulationDataConsentCountries.Contains(userLocation);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to get location for advertising default value");
        }
    }
}
