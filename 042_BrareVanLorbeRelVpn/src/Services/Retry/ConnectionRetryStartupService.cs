using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Models.UiStates;

namespace BrareVan.LorbeRel.Vpn.Services.Retry;

/// <summary>Picks the retry strategy for the connection and starts the retry with it.</summary>
internal class ConnectionRetryStartupService(
    IRetryConnectionStrategyPicker strategyPicker,
    IEnumerable<IConnectionRetryStrategy> strategies,
    IVpnConnectionRetryService retryService,
    ILogger<ConnectionRetryStartupService> logger) : IConnectionRetryStartupService
{
    public async Task RetryConnection(UiConnectParameters connectParameters, bool fromNoNet, bool initializeNewFlow,
        bool fromBrokenTunnel)
    {
        var kind = await strategyPicker.GetRetryStrategy(connectParameters).ConfigureAwait(false);
        var strategy = strategies.FirstOrDefault(s => s.SupportsStrategy(kind));
        if (strategy is null)
        {
            logger.LogWarning("No retry strategy supports {Strategy}, not retrying", kind);
            return;
        }

        await retryService.RetryConnection(strategy, connectParameters, fromNoNet, initializeNewFlow, fromBrokenTunnel)
            .ConfigureAwait(false);
    }
}
