/*
 * Wraps the UCP client so that callers get a domain summary instead of the wire contract.
 * FetchSubscriptionSummary awaits the raw contract, logs an error and returns null when the
 * contract or its subscriptions block is missing, and otherwise converts it through the
 * ToDarkWebMonitorSummary extension. TryEnableSubscriptions passes the client's result through
 * unchanged.
 */
using BrareVan.LorbeRel.DarkWebMonitor.Interfaces;
using BrareVan.LorbeRel.DarkWebMonitor.Extensions;
using BrareVan.LorbeRel.DarkWebMonitor.Models;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.DarkWebMonitor.Services.Api;

internal class DarkWebMonitorApiAdapter : IDarkWebMonitorApiAdapter
{
    private readonly IUcpDarkWebMonitorApiClient _api;
    private readonly ILogger<DarkWebMonitorApiAdapter> _logger;

    public DarkWebMonitorApiAdapter(IUcpDarkWebMonitorApiClient api, ILogger<DarkWebMonitorApiAdapter> logger)
    {
        _api = api;
        _logger = logger;
    }

    public async Task<DarkWebMonitorSummary?> FetchSubscriptionSummary()
    {
        DarkWebMonitorSubscriptionSummaryContract? contract = await _api.GetSubscriptionSummary()
            .ConfigureAwait(false);
        // The null-conditional covers both a null contract and a null Subscriptions, so the
        // conversion below only sees a populated block.
        if (contract?.Subscriptions == null)
        {
            _logger.LogError("DarkWebMonitorSummary fetch received invalid subscriptions block.");
            return null;
        }

        return contract.ToDarkWebMonitorSummary();
    }

    public async Task<bool> TryEnableSubscriptions()
    {
        return await _api.TryEnableSubscriptions().ConfigureAwait(false);
    }
}
