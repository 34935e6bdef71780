using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Models.UiStates;

namespace BrareVan.LorbeRel.Vpn.Services;

/// <summary>
/// Connects again after a failure: a new flow starts the strategy's counters over; while the
/// strategy allows, the next server is taken, and the protocol moves on in the strategy's order.
/// </summary>
internal class VpnConnectionRetryService(IVpnConnectionController controller, ILogger<VpnConnectionRetryService> logger)
    : IVpnConnectionRetryService
{
    public async Task RetryConnection(IConnectionRetryStrategy retryStrategy, UiConnectParameters connectParameters,
        bool fromNoNet, bool initializeNewFlow, bool fromBrokenTunnel)
    {
        if (connectParameters is null)
        {
            logger.LogWarning("No connection to retry");
            return;
        }

        if (initializeNewFlow)
        {
            retryStrategy.ResetConnectionCount();
            retryStrategy.ResetServerRotated();
        }

        var parameters = (UiConnectParameters)connectParameters.Clone();
        if (await retryStrategy.IsServerRotationAvailable(!initializeNewFlow).ConfigureAwait(false)
            && await retryStrategy.GetRotatedServer(parameters).ConfigureAwait(false) is { } server)
        {
            retryStrategy.IncreaseServerRotatedCount();
            parameters.DirectServerToConnect = server;
        }

        var protocol = parameters.Query.Protocol;
        if (await retryStrategy.GetRetryProtocol(protocol, [], []).ConfigureAwait(false) is { } next)
        {
            parameters.Query = parameters.Query with { Protocol = next };
        }

        retryStrategy.IncreaseConnectionCount();
        parameters.Retry = true;
        parameters.RetryCycle = retryStrategy.ConnectionCount;
        parameters.InitiateNewFlow = initializeNewFlow;
        parameters.FromNoNet = fromNoNet;
        parameters.FromBrokenTunnel = fromBrokenTunnel;
        logger.LogInformation("Retry {Count} with {Protocol} (was {Previous})", retryStrategy.ConnectionCount,
            parameters.Query.Protocol, protocol);
        await controller.Connect(parameters).ConfigureAwait(false);
    }
}
