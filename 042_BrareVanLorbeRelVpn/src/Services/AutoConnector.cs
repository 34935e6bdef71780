using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Messages.AutoConnect;

namespace BrareVan.LorbeRel.Vpn.Services;

/// <summary>
/// Stops auto-connect by suspending it: the app doesn't connect on its own again until a connect
/// (which publishes the suspension lifted) or a restart.
/// </summary>
internal class AutoConnector(IEventFacade eventFacade) : IAutoConnector
{
    public void StopAutoConnecting() => eventFacade.PublishAndForget(new AutoConnectSuspendedStateChanged(true));
}
