using System.Threading.Tasks;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Resources;

namespace LorbeRel.Application.Services.Servers;

/// <summary>
/// Offers a reconnect when the server went away. This host has no system-notification route for
/// the offer, so it is always made in the app; accepting it reconnects to another server.
/// </summary>
public class ServerUnavailableHandler(IMessageBoxesHandler messageBoxes, IVpnConnectionController vpn) : IServerUnavailableHandler
{
    public Task<bool> SuggestReconnectViaNotification() => Task.FromResult(false);

    public async Task SuggestReconnectViaApp()
    {
        var accepted = await messageBoxes.ShowYesCancelDialog(
            TranslationKeys.ServerUnavailableTitle.GetEnumValue(),
            TranslationKeys.ServerUnavailableMessage.GetEnumValue(),
            TranslationKeys.ServerUnavailableReconnectButton.GetEnumValue(),
            TranslationKeys.CommonCancel.GetEnumValue(),
            tag: "server_unavailable");
        if (accepted == true)
        {
            await vpn.Reconnect(VpnReconnectRequested.Default);
        }
    }
}
