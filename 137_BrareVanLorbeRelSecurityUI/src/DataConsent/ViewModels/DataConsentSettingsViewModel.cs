/*
 * Backs the data-consent section of the settings page. It reports itself as available only while
 * Braze is enabled in the security settings. It offers one command that sends a click event and
 * then opens the notification-preferences URL through the TrustPass URL launcher.
 */
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Security.UI.Models;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;

namespace BrareVan.LorbeRel.Security.UI.DataConsent.ViewModels;

public class DataConsentSettingsViewModel : Screen, IAvailabilityState, INotifyPropertyChanged
{
    private readonly IOptionsMonitor<SecuritySettings> _securitySettings;
    private readonly IUrlWithTrustPassLauncher _urlWithTrustPassLauncher;
    private readonly IBridaLiaUiEvents _uiEvents;

    public IAsyncRelayCommand OpenNotificationPreferencesRelayCommand
    {
        get;
        // The init accessor allows assignment only during construction, so the notification it
        // raises fires before any view can bind.
        private init
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsAvailable => _securitySettings.CurrentValue.BrazeEnabled;

    public DataConsentSettingsViewModel(
        IOptionsMonitor<SecuritySettings> securitySettings,
        IUrlWithTrustPassLauncher urlWithTrustPassLauncher,
        IBridaLiaUiEvents uiEvents)
    {
        _securitySettings = securitySettings;
        _urlWithTrustPassLauncher = urlWithTrustPassLauncher;
        _uiEvents = uiEvents;

        OpenNotificationPreferencesRelayCommand = new AsyncRelayCommand(OpenNotificationPreferencesHyperlink);

        // IsAvailable has no backing field and reads CurrentValue, so this callback re-raises its
        // notification whenever the settings change.
        _securitySettings.OnChange(_ => NotifyOfPropertyChange(nameof(IsAvailable)));
    }

    private async Task OpenNotificationPreferencesHyperlink(CancellationToken cancellationToken)
    {
        // The click event is sent before the launch is awaited, so it is recorded even if opening
        // the URL fails.
        _uiEvents.ItemClicked("general_settings",
                              "notification_preferences",
                              UIItemType.Hyperlink,
                              string.Empty);

        // The URL is read from the current settings at click time.
        await _urlWithTrustPassLauncher.OpenUrlWithTrustPass(_securitySettings.CurrentValue.NotificationPreferencesUrl);
    }
}
