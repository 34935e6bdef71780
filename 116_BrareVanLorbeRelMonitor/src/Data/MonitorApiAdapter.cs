/*
 * Wraps the Monitor API client: the summary fetch checks the response and maps it to a
 * MonitorSummary, while the enable call passes the client's result through unchanged.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Monitor.Data;

internal class MonitorApiAdapter : IMonitorApiAdapter
{
    private readonly IMonitorApiClient _api;
    private readonly ILogger<MonitorApiAdapter> _logger;

    public MonitorApiAdapter(IMonitorApiClient api, ILogger<MonitorApiAdapter> logger)
    {
        _api = api;
        _logger = logger;
    }

    public async Task<MonitorSummary?> FetchSubscriptionSummary()
    {
        var contract = await _api.GetSubscriptionSummary().ConfigureAwait(false);
        // A null response or a missing subscriptions block is logged and yields null before
        // reaching the mapper, so callers must handle a null summary.
        if (contract?.Subscriptions is null)
        {
            _logger.LogError("MonitorSummary fetch received invalid subscriptions block.");
            return null;
        }

        return MonitorExtensions.ToMonitorSummary(contract);
    }

    public async Task<bool> TryEnableSubscriptions()
    {
        return await _api.TryEnableSubscriptions().ConfigureAwait(false);
    }
}
