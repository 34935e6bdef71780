using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Vpn.Services;

/// <summary>
/// Tells the user a connection could not start, through the connection-error message the UI shows;
/// a dedicated server's status is named after the text.
/// </summary>
internal class ConnectionNotificationsHelper(IEventFacade eventFacade) : IConnectionNotificationsHelper
{
    public void ShowNotificationForCouldNotConnect(ServerStatus? status = null)
    {
        var text = TranslationKeys.VPNConnectionFailed.GetEnumValue();
        eventFacade.PublishAndForget(new ConnectionErrorMessage(status is null ? text : $"{text} ({status})"));
    }
}
