using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Core.Interfaces.Settings;
using static BrareVan.FendaTo.Core.Enums.UIItemType;

namespace BrareVan.LorbeRel.Vpn.Notifications.DedicatedServersNotifications.ViewModels;

/// <summary>
/// Dedicated-server error toast: its button opens the subscription page (signed in through a trust pass) to manage the server.
/// </summary>
internal abstract class DedicatedServerErrorNotificationViewModel : PropertyChangedBase
{
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;
    private readonly IRemoteConfigSettingsManager _settingsManager;
    private readonly IBrowser _browser;
    private readonly IBridaLiaUiEvents _events;
    private readonly string _analyticsName;

    protected DedicatedServerErrorNotificationViewModel(ITrustPassUrlProvider trustPassUrlProvider, IRemoteConfigSettingsManager settingsManager,
        IBrowser browser, IBridaLiaUiEvents events, string analyticsName)
    {
        _trustPassUrlProvider = trustPassUrlProvider;
        _settingsManager = settingsManager;
        _browser = browser;
        _events = events;
        _analyticsName = analyticsName;
        ManageServersCommand = new AsyncRelayCommand(ManageServers);
    }

    public IAsyncRelayCommand ManageServersCommand { get; }

    private async Task ManageServers()
    {
        _events.ItemClicked(_analyticsName, "manage_servers", Button, string.Empty);
        var url = await _trustPassUrlProvider.GetUrlWithTrustPass(await _settingsManager.GetMySubscriptionUrl());
        await _browser.Open(url.ToString());
    }
}

internal class CouldNotConnectNotificationViewModel(ITrustPassUrlProvider trustPassUrlProvider, IRemoteConfigSettingsManager settingsManager,
    IBrowser browser, IBridaLiaUiEvents events)
    : DedicatedServerErrorNotificationViewModel(trustPassUrlProvider, settingsManager, browser, events, "dedicated_server_connection_error_toast");

internal class TooManyConnectionsNotificationViewModel(ITrustPassUrlProvider trustPassUrlProvider, IRemoteConfigSettingsManager settingsManager,
    IBrowser browser, IBridaLiaUiEvents events)
    : DedicatedServerErrorNotificationViewModel(trustPassUrlProvider, settingsManager, browser, events, "dedicated_server_session_limit_toast");
