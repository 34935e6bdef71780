/*
 * Backs the consent information page with a single command that opens the privacy policy. When the
 * view invokes OpenPrivacyPolicy, the command asynchronously fetches the URL from the feature
 * configuration provider and passes it to the default browser launcher.
 */
using System;
using System.Threading.Tasks;
using BrareVan.TelriRen.Shared.Browsing;
using BrareVan.TelriRen.Shared.FeatureConfig;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.DataConsent;

public class ConsentInformationViewModel : ObservableObject
{
    private readonly IDefaultBrowserLauncher _defaultBrowserLauncher;
    private readonly IFeatureConfigProvider _featureConfigProvider;

    public AsyncRelayCommand OpenPrivacyPolicy { get; private set; }

    public ConsentInformationViewModel(IDefaultBrowserLauncher defaultBrowserLauncher, IFeatureConfigProvider featureConfigProvider)
    {
        _defaultBrowserLauncher = defaultBrowserLauncher;
        _featureConfigProvider = featureConfigProvider;
        
        OpenPrivacyPolicy = new AsyncRelayCommand(OpenPrivacyPolicyUrl);
    }

    private async Task OpenPrivacyPolicyUrl()
    {
        // The URL is looked up on every invocation rather than cached at construction.
        string url = await _featureConfigProvider.GetPrivacyPolicyUrl();
        _defaultBrowserLauncher.LaunchUrl(url);
    }
}
