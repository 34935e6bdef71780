/*
 * Reacts to VPN manager errors, acting only on HandshakeGiveUpError and ignoring every other error
 * type. For that error it asks for a check of the user's authentication token over the messaging
 * bus and publishes an auth-error notification, without waiting for either. It then awaits the VPN
 * disconnect and, only after that completes, a new authentication attempt. All four collaborators
 * are injected and held as read-only fields.
 */
using BrareVan.LorbeRel.Common.Extensions;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Contracts.Enums;
using BrareVan.LorbeRel.Security.Contracts.UserSession;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Vpn.Handlers;

/// <summary>
/// Handles vpn connection reauthentication
/// </summary>
internal class VpnConnectionReauthenticationHandler : IEventHandler<VpnManagerErrorOccurred>
{
    private readonly IMessagingBus _messagingBus;
    private readonly IUserDataSynchronizer _userDataSynchronizer;
    private readonly IVpnConnectionService _vpnConnectionService;
    private readonly IEventFacade _eventFacade;

    public VpnConnectionReauthenticationHandler(IMessagingBus messagingBus,
        IUserDataSynchronizer userDataSynchronizer,
        IVpnConnectionService vpnConnectionService,
        IEventFacade eventFacade)
    {
        _messagingBus = messagingBus;
        _userDataSynchronizer = userDataSynchronizer;
        _vpnConnectionService = vpnConnectionService;
        _eventFacade = eventFacade;
    }

    /// <summary>
    /// The bus event and the notification go out without waiting, so they may still be in progress
    /// while the disconnect runs. TryAuthenticate is called only after the disconnect completes.
    /// </summary>
    private async Task DisconnectAndTryAuthenticate()
    {
        _messagingBus.RaiseEvent(new ValidateUserAuthenticationTokenMessagingBusEvent()).SafeIgnore();
        _eventFacade.PublishAndForget(new VpnConnectionAuthErrorOccured());

        await _vpnConnectionService.Disconnect();
        await _userDataSynchronizer.TryAuthenticate();
    }

    public async Task Handle(VpnManagerErrorOccurred notification, CancellationToken cancellationToken)
    {
        // Any other error value returns at once without disconnecting.
        if (notification.Error != VpnErrorType.HandshakeGiveUpError)
        {
            return;
        }

        await DisconnectAndTryAuthenticate();
    }
}
