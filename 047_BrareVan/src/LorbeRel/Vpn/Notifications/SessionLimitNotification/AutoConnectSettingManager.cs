using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Messages.AutoConnect;

namespace BrareVan.LorbeRel.Vpn.Notifications.SessionLimitNotification;

/// <summary>
/// Suspends auto-connect as a manual disconnect does: the app connects on its own again only after
/// the next connect lifts the suspension (or a restart).
/// </summary>
internal class AutoConnectSettingManager(IEventFacade eventFacade) : IAutoConnectSettingManager
{
    public Task SuspendAutoConnectOnManualDisconnect() => eventFacade.Publish(new AutoConnectSuspendedStateChanged(true));
}
