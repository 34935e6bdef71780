/*
 * Drives the consent popup as a Caliburn.Micro conductor that keeps one child screen active,
 * switching between the information screen and the customization screen. On activation it decides
 * whether to show the US-regulation disclaimer from the user's country code, and it logs that the
 * overview was shown. Accept, AcceptEssentials and ConfirmPreferences each build
 * PrivacyPreferences stamped with the current time, send a click event, persist the choice through
 * the consent setter and then close the popup. Customize and Back only swap the active screen
 * together with the CustomizeViewVisible flag.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.DataConsent;
using BrareVan.LorbeRel.Security.UI.Common;
using BrareVan.LorbeRel.Security.UI.DataConsent.Services;
using BrareVan.LorbeRel.Security.UI.Models;
using static BrareVan.LorbeRel.Security.UI.Common.AnalyticsConsts;

namespace BrareVan.LorbeRel.Security.UI.DataConsent.ViewModels;

using DataConsent = BrareVan.LorbeRel.Security.Contracts.DataConsent.DataConsent;

internal class ConsentPopupViewModel : Conductor<Screen>.Collection.OneActive
{
    private readonly ConsentCustomizationViewModel _customizationViewModel;
    private readonly ConsentInformationViewModel _informationViewModel;
    private readonly IOptionsMonitor<SecuritySettings> _settings;
    private readonly ILogger<ConsentPopupViewModel> _logger;
    private readonly IDataConsentSetter _dataConsentSetter;
    private readonly IBridaLiaUiEvents _events;
    private readonly IUserLocationProvider _locationProvider;

    /// <summary>
    /// Changes together with ActiveItem so the view can tell which screen is showing; only
    /// Customize and SetDefaultView assign it.
    /// </summary>
    private bool _customizeViewVisible;
    public bool CustomizeViewVisible
    {
        get => _customizeViewVisible;
        private set
        {
            if (_customizeViewVisible == value)
            {
                return;
            }

            _customizeViewVisible = value;
            NotifyOfPropertyChange();
        }
    }

    public AsyncRelayCommand CloseCommand { get; }

    public IRelayCommand AcceptCommand { get; }

    public IRelayCommand AcceptEssentialsCommand { get; }

    public IRelayCommand ConfirmPreferencesCommand { get; }

    public IRelayCommand BackCommand { get; }

    public IRelayCommand CustomizeCommand { get; }

    private bool _isUsDisclaimer;

    /// <summary>
    /// Within this class it is set only on activation, from the result of ShouldShowUsDisclaimer.
    /// </summary>
    public bool IsUsDisclaimer
    {
        get => _isUsDisclaimer;
        set
        {
            if (_isUsDisclaimer == value)
            {
                return;
            }

            _isUsDisclaimer = value;
            NotifyOfPropertyChange();
        }
    }

    public ConsentPopupViewModel(
        ConsentInformationViewModel informationViewModel,
        ConsentCustomizationViewModel customizationViewModel,
        IOptionsMonitor<SecuritySettings> settings,
        ILogger<ConsentPopupViewModel> logger,
        IDataConsentSetter dataConsentSetter,
        IBridaLiaUiEvents events,
        IUserLocationProvider locationProvider)
    {
        _informationViewModel = informationViewModel;
        _customizationViewModel = customizationViewModel;
        _settings = settings;
        _logger = logger;
        _dataConsentSetter = dataConsentSetter;
        _events = events;
        _locationProvider = locationProvider;

        // The decision commands receive a CancellationToken from AsyncRelayCommand, which they
        // pass on to the consent setter; Customize and Back are synchronous screen switches.
        CloseCommand = new AsyncRelayCommand(OnClose);
        AcceptCommand = new AsyncRelayCommand(Accept);
        AcceptEssentialsCommand = new AsyncRelayCommand(AcceptEssentials);
        ConfirmPreferencesCommand = new AsyncRelayCommand(ConfirmPreferences);
        CustomizeCommand = new RelayCommand(Customize);
        BackCommand = new RelayCommand(GoBack);

        // The popup starts on the information screen, and GoBack returns here through
        // SetDefaultView.
        ActiveItem = _informationViewModel;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);

        // A failed location lookup yields false, so the popup still opens with the disclaimer
        // hidden.
        IsUsDisclaimer = await ShouldShowUsDisclaimer();
        _events.ItemShown(Map, PrivacyOverview, UIItemType.Table);
    }

    private Task OnClose()
    {
        return TryCloseAsync();
    }

    private void GoBack()
    {
        SetDefaultView();

        _events.ItemClicked(PrivacySettings, Back, UIItemType.Button);
    }

    private async Task Accept(CancellationToken token)
    {
        var preferences = new PrivacyPreferences
        {
            Timestamp = DateTimeOffset.Now,
            Consent = DataConsent.Accepted
        };

        // The constant is qualified because the bare name Accept would resolve to this method, not
        // to the statically imported AnalyticsConsts member.
        _events.ItemClicked(PrivacyOverview, AnalyticsConsts.Accept);
        // If persisting throws, the exception propagates and TryCloseAsync is skipped, so the
        // popup stays open.
        await _dataConsentSetter.Set(preferences, token);
        await TryCloseAsync();
    }

    private async Task ConfirmPreferences(CancellationToken token)
    {
        // Only the analytics toggle decides the stored value: enabled maps to Accepted, and
        // disabled maps to Rejected, which is the same value AcceptEssentials writes.
        var preferences = new PrivacyPreferences
        {
            Timestamp = DateTimeOffset.Now,
            Consent = _customizationViewModel.AnalyticsEnabled ? DataConsent.Accepted : DataConsent.Rejected
        };

        // bool.ToString gives "True" or "False", so lowercasing produces, for example,
        // "essentials: true, analytics: false" when analytics was switched off.
        _events.ItemClicked(PrivacySettings, Confirm, parameters: $"essentials: true, analytics: {_customizationViewModel.AnalyticsEnabled.ToString().ToLower()}");
        await _dataConsentSetter.Set(preferences, token);
        await TryCloseAsync();
    }

    private async Task AcceptEssentials(CancellationToken token)
    {
        var preferences = new PrivacyPreferences
        {
            Timestamp = DateTimeOffset.Now,
            Consent = DataConsent.Rejected
        };

        _events.ItemClicked(PrivacyOverview, Reject);
        await _dataConsentSetter.Set(preferences, token);
        await TryCloseAsync();
    }

    private void Customize()
    {
        ActiveItem = _customizationViewModel;
        CustomizeViewVisible = true;

        _events.ItemClicked(PrivacyOverview, AnalyticsConsts.Customize);
    }

    private void SetDefaultView()
    {
        ActiveItem = _informationViewModel;
        CustomizeViewVisible = false;
    }

    private async Task<bool> ShouldShowUsDisclaimer()
    {
        try
        {
            // Any exception from the lookup or from reading the settings is caught below and
            // treated as not being in a US-regulated country.
            var regionCode = await _locationProvider.GetCurrentUserCountryCode();

            return _settings.CurrentValue.UsRegulationDataConsentCountries.Contains(regionCode);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to get location for consent region");
            return false;
        }
    }
}
