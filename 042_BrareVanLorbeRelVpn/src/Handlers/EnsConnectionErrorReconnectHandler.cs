/*
 * Reacts to ENS connection errors that the checker accepts. It removes the active server from the
 * cached server list, publishes a server update, and then publishes a new connection request that
 * searches the failed server's city and country instead of that exact server. A guard keyed on the
 * connection id allows at most one reconnect per connection, so repeated notifications for the
 * same connection do not start overlapping reconnects. Every step reads fresh state from
 * IVpnConnectionStateService.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Connection.Contracts.ErrorNotificationService;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Vpn.Handlers;

internal sealed class EnsConnectionErrorReconnectHandler : IEventHandler<EnsConnectionErrorOccurred>
{
    private readonly IVpnConnectionErrorReconnectChecker _checker;
    private readonly IVpnConnectionStateService _vpnConnectionStateService;
    private readonly ICachedServers _vpnServers;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<EnsConnectionErrorReconnectHandler> _logger;

    /// <summary>
    /// Id of the connection the last reconnect was started for. It is never cleared, so only a
    /// different connection id can trigger another reconnect.
    /// </summary>
    private Guid? _reconnectTriggeredForConnectionId;

    public EnsConnectionErrorReconnectHandler(
        IVpnConnectionErrorReconnectChecker checker,
        IVpnConnectionStateService vpnConnectionStateService,
        ICachedServers cachedServers,
        IEventFacade eventFacade,
        ILogger<EnsConnectionErrorReconnectHandler> logger)
    {
        _checker = checker;
        _vpnConnectionStateService = vpnConnectionStateService;
        _vpnServers = cachedServers;
        _eventFacade = eventFacade;
        _logger = logger;
    }

    public async Task Handle(EnsConnectionErrorOccurred notification, CancellationToken cancellationToken)
    {
        if (!_checker.ShouldReconnectToNewServer(notification.Error))
        {
            _logger.LogInformation("Not a valid scenario for ENS reconnect, skipping.");
            return;
        }

        var connectionId = _vpnConnectionStateService.CurrentState.ConnectionId;
        if (connectionId is null)
        {
            _logger.LogInformation("No active connection found, skipping.");
            return;
        }

        // connectionId is non-null at this point, so this matches only when a reconnect was
        // already started for this same id.
        if (_reconnectTriggeredForConnectionId == connectionId)
        {
            _logger.LogInformation("Reconnect already in progress for connection {connectionId}, skipping.", connectionId);
            return;
        }

        // Recorded before the awaits below, so a notification handled while they run already sees
        // the id and skips.
        _reconnectTriggeredForConnectionId = connectionId;

        // The cache is updated before the reconnect request is published. If no active server is
        // known, this step does nothing and the reconnect still goes ahead.
        await DropFailingServerFromCache(cancellationToken).ConfigureAwait(false);

        _logger.LogInformation("Initiating reconnect to new server, due to ENS notification");

        await _eventFacade.Publish(
            new LegacyConnectionRequested(BuildReconnectParameters()),
            cancellationToken).ConfigureAwait(false);
    }

    private async Task DropFailingServerFromCache(CancellationToken cancellationToken)
    {
        var activeServer = _vpnConnectionStateService.CurrentState.ActiveServer;
        if (activeServer is null)
        {
            _logger.LogInformation("No active server known, skipping cache drop.");
            return;
        }

        var serverId = activeServer.ServerConnectRelatedInfo.Id;
        _logger.LogInformation("Dropping server {serverId} from cache, due to ENS notification", serverId);

        await _vpnServers.RemoveServerFromCache(serverId).ConfigureAwait(false);
        // Published only after the removal has completed.
        await _eventFacade.Publish(new UpdateServers(), cancellationToken).ConfigureAwait(false);
    }

    private UiConnectParameters BuildReconnectParameters()
    {
        var currentParameters = _vpnConnectionStateService.CurrentState.ConnectionParameters;
        // Clone returns object. The as cast yields null when there are no current parameters or
        // the clone is not a UiConnectParameters, and in that case the defaults are used. Editing
        // the clone leaves the live state untouched.
        var uiConnectParameters = currentParameters?.Clone() as UiConnectParameters ?? new UiConnectParameters();
        // Starts from the current query with the specific-server criterion set to null.
        var newQueryBuilder = new VpnServerQueryBuilder(uiConnectParameters.Query)
            .InSpecificServer(null);

        // When a direct server was targeted, its city and country narrow the new query. The
        // reconnect then searches the same location without pinning the dropped server.
        if (uiConnectParameters.DirectServerToConnect is not null)
        {
            newQueryBuilder.InCity(uiConnectParameters.DirectServerToConnect.MetaData.CityId);
            newQueryBuilder.InCountry(uiConnectParameters.DirectServerToConnect.MetaData.CountryId);
        }

        // Only the query and the connection type carry over. FromBrokenTunnel and the
        // ConnectionErrorDetected origin mark the request as an error-driven reconnect, and the
        // direct server is explicitly cleared.
        return new UiConnectParameters
        {
            Query = newQueryBuilder.Build(),
            ConnectionType = uiConnectParameters.ConnectionType,
            DirectServerToConnect = null,
            FromBrokenTunnel = true,
            AnalyticsData = new()
            {
                Origin = ConnectOrigin.ConnectionErrorDetected,
            },
        };
    }
}
