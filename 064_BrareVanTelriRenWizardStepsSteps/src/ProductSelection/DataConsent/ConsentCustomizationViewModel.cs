/*
 * Holds the analytics on/off choice for the consent customization page and exposes commands to
 * open two policy pages and to report toggles. Each link command fetches its URL from the feature
 * configuration provider and hands it to the default browser launcher. The toggle command
 * publishes an AnalyticsToggled notification carrying the current AnalyticsEnabled value as "True"
 * or "False". UserConsentPopupViewModel reads AnalyticsEnabled when the customized choice is
 * confirmed, and calls SetDefaultValues when the user navigates back.
 */
using System;
using System.Threading.Tasks;
using BrareVan.TelriRen.Shared.Analytics.Notifications;
using BrareVan.TelriRen.Shared.Browsing;
using BrareVan.TelriRen.Shared.Extensions;
using BrareVan.TelriRen.Shared.FeatureConfig;
using BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.DataConsent.Events;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MediatR;

namespace BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.DataConsent;

public class ConsentCustomizationViewModel : ObservableObject
{
    private readonly IDefaultBrowserLauncher _defaultBrowserLauncher;
    private readonly IFeatureConfigProvider _featureConfigProvider;
    private readonly IMediator _mediator;

    /// <summary>
    /// Starts as true, so a user who confirms without touching the toggle is saved with Full
    /// consent by the popup.
    /// </summary>
    private bool _analyticsEnabled = true;

    public bool AnalyticsEnabled
    {
        get => _analyticsEnabled;
        set
        {
            // Skips the change notification when the value is unchanged, so bound controls get no
            // redundant updates.
            if (_analyticsEnabled == value)
            {
                return;
            }

            _analyticsEnabled = value;
            OnPropertyChanged(nameof(AnalyticsEnabled));
        }
    }

    public AsyncRelayCommand OpenSmartBearPrivacyPolicy { get; private set; }
    public AsyncRelayCommand OpenTermsOfService { get; private set; }
    public RelayCommand ToggleAnalytics { get; private set; }

    public ConsentCustomizationViewModel(
        IDefaultBrowserLauncher defaultBrowserLauncher,
        IFeatureConfigProvider featureConfigProvider,
        IMediator mediator)
    {
        _defaultBrowserLauncher = defaultBrowserLauncher;
        _featureConfigProvider = featureConfigProvider;
        _mediator = mediator;
        
        OpenSmartBearPrivacyPolicy = new AsyncRelayCommand(OpenSmartBearPrivacyPolicyUrl);
        OpenTermsOfService = new AsyncRelayCommand(OpenTermsOfServiceUrl);
        ToggleAnalytics = new RelayCommand(OnToggled);
    }

    public void SetDefaultValues()
    {
        // Restores the initial true value; the popup calls this on back navigation so a discarded
        // customization does not carry over.
        AnalyticsEnabled = true;
    }

    private void OnToggled()
    {
        // The publish task is handed to SafeIgnore rather than awaited, so OnToggled returns
        // without waiting for handlers.
        _mediator.Publish(new AnalyticsToggled(AnalyticsEnabled ? "True" : "False"))
            .SafeIgnore();
    }

    private async Task OpenSmartBearPrivacyPolicyUrl()
    {
        string url = await _featureConfigProvider.GetSmartBearPrivacyPolicyUrl();
        _defaultBrowserLauncher.LaunchUrl(url);
    }

    private async Task OpenTermsOfServiceUrl()
    {
        string url = await _featureConfigProvider.GetTermsOfServiceUrl();
        _defaultBrowserLauncher.LaunchUrl(url);
    }
}
