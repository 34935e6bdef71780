/*
 * Reconnects to a different server when a connection error notification is judged worth it, at
 * most once per connection id. Handle checks the error with the checker, reads the current
 * connection id from the state service and skips repeats through the stored id. It then removes
 * the active server from the server cache and asks for a server list refresh. Finally it publishes
 * a connection request built from a copy of the current connection parameters.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Messages.Servers;

namespace BrareVan.LorbeRel.Vpn.Handlers;

internal sealed class TelioVpnConnectionErrorReconnectHandler(
    IVpnConnectionErrorReconnectChecker checker,
    IVpnConnectionStateService vpnConnectionStateService,
    ICachedServers cachedServers,
    IEventFacade eventFacade,
    ILogger<TelioVpnConnectionErrorReconnectHandler> logger) : IEventHandler<TelioVpnConnectionErrorOccurred>
{
    private readonly IVpnConnectionErrorReconnectChecker _checker = checker;
    private readonly IVpnConnectionStateService _vpnConnectionStateService = vpnConnectionStateService;
    private readonly ICachedServers _vpnServers = cachedServers;
    private readonly IEventFacade _eventFacade = eventFacade;
    private readonly ILogger<TelioVpnConnectionErrorReconnectHandler> _logger = logger;

    /// <summary>
    /// Id of the connection a reconnect was last started for; further errors on that id are
    /// skipped, while a different id lets the next error through.
    /// </summary>
    private Guid? _reconnectTriggeredForConnectionId;

    public async Task Handle(TelioVpnConnectionErrorOccurred notification, CancellationToken cancellationToken)
    {
        if (!_checker.ShouldReconnectToNewServer((BrareVan.LorbeRel.Connection.Contracts.ErrorNotificationService.EnsConnectionError)notification.Error))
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

        if (_reconnectTriggeredForConnectionId == connectionId)
        {
            _logger.LogInformation("Reconnect already in progress for connection {connectionId}, skipping.", connectionId);
            return;
        }

        // Set before the first await, so a later error on this instance for the same connection
        // returns early while the cache drop and publish are still running.
        _reconnectTriggeredForConnectionId = connectionId;

        // Awaited first so the failing server is already out of the cache when the reconnect
        // request is published.
        await DropFailingServerFromCache(cancellationToken);
        _logger.LogInformation("Initiating reconnect to new server, due to ENS notification");
        await _eventFacade.PublishAsync(new LegacyConnectionRequested(BuildReconnectParameters()), cancellationToken);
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

        await _vpnServers.RemoveServerFromCache(serverId);
        // The refresh is not awaited; Handle goes on to publish the reconnect without waiting for
        // it.
        _eventFacade.PublishAndForget(new UpdateServers(), cancellationToken);
    }

    private UiConnectParameters BuildReconnectParameters()
    {
        // The clone keeps the query changes below off the current state's parameters; if there are
        // none, or the clone is not UiConnectParameters, defaults are used.
        var parameters = _vpnConnectionStateService.CurrentState.ConnectionParameters?.Clone() as UiConnectParameters ?? new UiConnectParameters();

        // Clearing the specific server lets the query match any server that fits the remaining
        // criteria.
        var queryBuilder = new VpnServerQueryBuilder(parameters.Query)
            .InSpecificServer(serverId: null);

        // After a direct connection, the new server is limited to the old server's city and
        // country.
        if (parameters.DirectServerToConnect is not null)
        {
            queryBuilder.InCity(parameters.DirectServerToConnect.MetaData.CityId);
            queryBuilder.InCountry(parameters.DirectServerToConnect.MetaData.CountryId);
        }

        // No direct server is set, so the built query alone picks the target; the request is
        // marked as coming from a broken tunnel and tagged with the ENS reconnect origin.
        return new UiConnectParameters
        {
            Query = queryBuilder.Build(),
            ConnectionType = parameters.ConnectionType,
            DirectServerToConnect = null,
            FromBrokenTunnel = true,
            AnalyticsData = new()
            {
                Origin = ConnectOrigin.ENSReconnect,
            },
        };
    }
}
