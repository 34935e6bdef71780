/*
 * Backs the consent information page with one command, which opens the localized LorbeRel
 * privacy-policy URL from the current security settings in the browser.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings.Options.Localized;
using BrareVan.LorbeRel.Security.UI.Models;
using BrareVan.LorbeRel.Shell.Abstractions;

namespace BrareVan.LorbeRel.Security.UI.DataConsent.ViewModels;

internal class ConsentInformationViewModel : Caliburn.Micro.Screen
{
    private readonly IOptionsMonitor<SecuritySettings> _settings;
    private readonly IBrowser _browser;

    public AsyncRelayCommand OpenPrivacyPolicy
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

    public ConsentInformationViewModel(IOptionsMonitor<SecuritySettings> settings,
                                       IBrowser browser)
    {
        _settings = settings;
        _browser = browser;
        // The command is built directly with a handler that takes no cancellation token, unlike
        // the factory-made commands on the customization page.
        OpenPrivacyPolicy = new AsyncRelayCommand(OpenPrivacyPolicyUrl);
    }

    private Task OpenPrivacyPolicyUrl()
    {
        // The URL is resolved each time the command runs, so a settings change between clicks is
        // picked up.
        var lorbeRelPrivacyPolicyUrl = _settings.CurrentValue.LorbeRelPrivacyPolicyUrl.GetCurrent();
        return _browser.Open(lorbeRelPrivacyPolicyUrl);
    }
}
