/*
 * Conducts the consent screen, switching its single active item between the information page and
 * the customization page. Three commands record a consent choice: accept everything, accept
 * essentials only, or confirm the toggles read from the customization page. Each of them sends a
 * click event, stores a timestamped PrivacyPreferences through the consent setter, and then
 * releases the consent screen state. On activation the screen decides from the user's country
 * whether to show the US disclaimer, and then reports itself as shown.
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

namespace BrareVan.LorbeRel.Security.UI.DataConsent.ViewModels
{
    /// <summary>
    /// As a OneActive conductor it has only one child page active at a time; assigning ActiveItem
    /// activates the new page and deactivates the previous one.
    /// </summary>
    internal class ConsentScreenViewModel : Conductor<Screen>.Collection.OneActive
    {
        private readonly ConsentCustomizationViewModel _customizationViewModel;
        private readonly ConsentInformationViewModel _informationViewModel;
        private readonly IOptionsMonitor<SecuritySettings> _settings;
        private readonly ILogger<ConsentScreenViewModel> _logger;
        private readonly IDataConsentSetter _dataConsentSetter;
        private readonly IBridaLiaUiEvents _events;
        private readonly IUserLocationProvider _locationProvider;
        private readonly IConsentScreenState _consentScreenState;

        /// <summary>
        /// CustomizeViewVisible tracks which child is active; Customize and SetDefaultView always
        /// change it together with ActiveItem.
        /// </summary>
        private bool _customizeViewVisible;
        private bool _isUsDisclaimer;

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

        public IAsyncRelayCommand AcceptCommand { get; }
        public IAsyncRelayCommand AcceptEssentialsCommand { get; }
        public IAsyncRelayCommand ConfirmPreferencesCommand { get; }
        public IRelayCommand BackCommand { get; }
        public IRelayCommand CustomizeCommand { get; }

        public ConsentScreenViewModel(ConsentInformationViewModel informationViewModel,
                                      ConsentCustomizationViewModel customizationViewModel,
                                      IOptionsMonitor<SecuritySettings> settings,
                                      ILogger<ConsentScreenViewModel> logger,
                                      IDataConsentSetter dataConsentSetter,
                                      IBridaLiaUiEvents events,
                                      IUserLocationProvider locationProvider,
                                      IConsentScreenState consentScreenState)
        {
            _informationViewModel = informationViewModel;
            _customizationViewModel = customizationViewModel;
            _settings = settings;
            _logger = logger;
            _dataConsentSetter = dataConsentSetter;
            _events = events;
            _locationProvider = locationProvider;

            AcceptCommand = new AsyncRelayCommand(Accept);
            AcceptEssentialsCommand = new AsyncRelayCommand(AcceptEssentials);
            ConfirmPreferencesCommand = new AsyncRelayCommand(ConfirmPreferences);
            CustomizeCommand = new RelayCommand(Customize);
            BackCommand = new RelayCommand(GoBack);

            // The screen starts on the information page, so the customization page is activated,
            // and therefore first initialized, only when Customize runs.
            ActiveItem = _informationViewModel;
            _consentScreenState = consentScreenState;
        }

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
                NotifyOfPropertyChange(nameof(IsUsDisclaimer));
            }
        }

        /// <summary>
        /// Mirrors BrazeEnabled; when it is false, ResolveConfirmedConsent ignores the advertising
        /// toggle entirely.
        /// </summary>
        public bool IsAdvertisingEnabled => _settings.CurrentValue.BrazeEnabled;

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            // The lookup is awaited first, so the shown event is sent only after the country check
            // completes or fails.
            IsUsDisclaimer = await ShouldShowUsDisclaimer();
            _events.ItemShown(AnalyticsConsts.Map,
                              AnalyticsConsts.PrivacyOverview,
                              UIItemType.Page,
                              string.Empty);
        }

        private void GoBack()
        {
            // The same customization instance is reused, so going back keeps its toggle values for
            // a later Customize.
            SetDefaultView();
            _events.ItemClicked(AnalyticsConsts.PrivacySettings,
                                AnalyticsConsts.Back,
                                UIItemType.Button,
                                string.Empty);
        }

        private async Task Accept(CancellationToken token)
        {
            // Accept records Full whatever the customization toggles hold.
            var consent = new PrivacyPreferences
            {
                Timestamp = DateTimeOffset.Now,
                Consent = Contracts.DataConsent.DataConsent.Full
            };

            _events.ItemClicked(AnalyticsConsts.PrivacyOverview,
                                AnalyticsConsts.Accept,
                                UIItemType.Button,
                                string.Empty);

            // Release runs only after Set completes; if Set throws, the exception leaves this
            // method before Release and the screen state stays held.
            await _dataConsentSetter.Set(consent, token);
            _consentScreenState.Release();
        }

        private async Task ConfirmPreferences(CancellationToken token)
        {
            var consent = new PrivacyPreferences
            {
                Timestamp = DateTimeOffset.Now,
                Consent = ResolveConfirmedConsent()
            };

            _events.ItemClicked(AnalyticsConsts.PrivacySettings,
                                AnalyticsConsts.Confirm,
                                UIItemType.Button,
                                $"essentials: true, analytics: {_customizationViewModel.AnalyticsEnabled.ToString().ToLower()}, advertising: {_customizationViewModel.AdvertisingEnabled.ToString().ToLower()}");

            await _dataConsentSetter.Set(consent, token);
            _consentScreenState.Release();
        }

        private async Task AcceptEssentials(CancellationToken token)
        {
            var consent = new PrivacyPreferences
            {
                Timestamp = DateTimeOffset.Now,
                Consent = Contracts.DataConsent.DataConsent.Essentials
            };

            // The essentials-only choice is reported under the Reject action name.
            _events.ItemClicked(AnalyticsConsts.PrivacyOverview,
                                AnalyticsConsts.Reject,
                                UIItemType.Button,
                                string.Empty);

            await _dataConsentSetter.Set(consent, token);
            _consentScreenState.Release();
        }

        private void Customize()
        {
            // The page switch and the visibility flag are set together so the view and the
            // conductor agree.
            ActiveItem = _customizationViewModel;
            CustomizeViewVisible = true;
            _events.ItemClicked(AnalyticsConsts.PrivacyOverview,
                                AnalyticsConsts.Customize,
                                UIItemType.Button,
                                string.Empty);
        }

        private void SetDefaultView()
        {
            ActiveItem = _informationViewModel;
            CustomizeViewVisible = false;
        }

        /// <summary>
        /// Worked cases: with Braze disabled, analytics on gives Full and analytics off gives
        /// Essentials. With Braze enabled, both on gives Full, analytics only gives Analytics,
        /// advertising only gives Advertising, and neither gives Essentials.
        /// </summary>
        private Contracts.DataConsent.DataConsent ResolveConfirmedConsent()
        {
            var analyticsEnabled = _customizationViewModel.AnalyticsEnabled;

            if (!IsAdvertisingEnabled)
            {
                return analyticsEnabled ? Contracts.DataConsent.DataConsent.Full : Contracts.DataConsent.DataConsent.Essentials;
            }

            var advertisingEnabled = _customizationViewModel.AdvertisingEnabled;

            return analyticsEnabled switch
            {
                true when advertisingEnabled => Contracts.DataConsent.DataConsent.Full,
                true => Contracts.DataConsent.DataConsent.Analytics,
                false when advertisingEnabled => Contracts.DataConsent.DataConsent.Advertising,
                _ => Contracts.DataConsent.DataConsent.Essentials
            };
        }

        private async Task<bool> ShouldShowUsDisclaimer()
        {
            try
            {
                var countryCode = await _locationProvider.GetCurrentUserCountryCode();
                // The check uses the same country list that the customization page uses for its
                // advertising default.
                return _settings.CurrentValue.UsRegulationDataConsentCountries.Contains(countryCode);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to get location for consent region");
                // If the lookup fails, false is returned, so the disclaimer stays hidden rather
                // than the activation failing.
                return false;
            }
        }
    }
}
